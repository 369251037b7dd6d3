/*
 * String helpers for repeating a string, removing whitespace, cutting a line at its first "//" and
 * replacing a range.
 */
using System.Text;
using UnityEngine;

public static class StringExtensions
	{
		public static string Multiply(this string source, int multiplier)
		{
			// Capacity is preset to the final length, e.g. "ab" times 3 needs 6 characters; a
			// negative multiplier with a non-empty source throws here.
			StringBuilder sb = new StringBuilder(multiplier * source.Length);
			for (int i = 0; i < multiplier; i++)
			{
				sb.Append(source);
			}

			return sb.ToString();
		}

        public static string RemoveWhitespace(this string fromString)
        {
            char[] source = fromString.ToCharArray();
            string converted = string.Empty;
            foreach(char c in source)
            {
                converted += char.IsWhiteSpace(c) ? string.Empty : char.ToString(c);    
            }
            return converted;
        }

        public static string RemoveSingleLineComments(this string fromString)
        {
            int index = -1;
            char[] source = fromString.ToCharArray();
            for (int i = 0; i < source.Length; ++i)
            {
                if (source[i].Equals('/'))
                {
                    // index holds the last '/' seen; two adjacent slashes cut the string before
                    // the first one, so "a = 1; // x" becomes "a = 1; ", even when the slashes sit
                    // inside a string literal.
                    if (index >= 0 && index == i - 1)
                        return fromString.Substring(0, index); 
                    else
                    {
                        index = i;
                    }
                }
            }
            return fromString;
        }

        public static string ReplaceAt(this string str, int index, int length, string replace)     //  Replaces a range within the given string.
        {
            // Length is clamped to the characters left, so ReplaceAt("hello", 3, 10, "p") gives
            // "help".
            return str.Remove(index, Mathf.Min(length, str.Length - index)).Insert(index, replace);
        }
	}
