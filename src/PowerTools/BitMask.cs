/*
 * Provides inspector attributes and a growable bit set stored as an array of 32-bit ints, where
 * bit n lives in element n/32 at position n%32.
 */
using System;
using UnityEngine;

//BitMask Attribute
namespace PowerTools
{
    public class BitMaskAttribute : PropertyAttribute
    {
        public Type propType;
        public BitMaskAttribute(Type aType)
        {
            propType = aType;
        }
    }

    public class ReadOnlyAttribute : PropertyAttribute
    {
        public ReadOnlyAttribute()
        {

        }
    }

    public class BigBadBitMask
    {
        /// <summary>
        /// Starts with one int, which is 32 bits, and grows on demand when an index past the end is
        /// read or written.
        /// </summary>
        public int[] m_masks = new int[1];

        public BigBadBitMask()
        {

        }

        public BigBadBitMask(int[] masks)
        {
            m_masks = masks;
        }

        public void Clear()
        {
            for (int n = 0; n < m_masks.Length; ++n)
                m_masks[n] = 0;
        }

        public void SetAt(int index, bool value)
        {
            // After this call, index holds the bit position inside element i, not the original
            // index.
            int i = GetMaskIdFromIndex(ref index);

            if (value == true)
            {
                m_masks[i] |= (1 << index);
            }
            else
            {
                m_masks[i] &= ~(1 << index);
            }
        }

        public bool GetAt(int index)
        {
            int i = GetMaskIdFromIndex(ref index);
            return (m_masks[i] & (1 << index)) != 0;
        }

        public override string ToString()
        {
            string txt = string.Empty;
            // Emits bit 0 first, one character per bit over every stored int, so a fresh mask
            // gives 32 zeros.
            for (int n = 0; n < m_masks.Length*32; ++n)
            {
                txt += (GetAt(n) == true) ? '1' : '0';
            }

            return txt;
        }

        //------------------------------
        //Private
        //------------------------------

        //modifies index to get the index after the mask
        int GetMaskIdFromIndex(ref int index)
        {
            // Example: index 70 gives element 2 and bit 6, and a one-element array is resized to
            // three elements.
            int i = index / 32;
            index %= 32;

            while (i >= m_masks.Length)
                Array.Resize(ref m_masks, i + 1);
            
            return i;
        }
    }
}
