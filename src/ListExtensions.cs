using System.Collections.Generic;

public static class ListExtensions
{
    public static T GetLast<T>(this List<T> list)
    {
        return list[list.Count - 1];
    }

    public static void Shuffle<T>(this List<T> list)
    {
        IList<T> shuffled = list;
        Util.ShuffleList(ref shuffled);
    }

    /// <summary>
    /// Trims the list to size, or pads it with default values.
    /// </summary>
    public static void Resize<T>(this List<T> list, int size)
    {
        if (size < list.Count)
        {
            list.RemoveRange(size, list.Count - size);
        }
        while (list.Count < size)
        {
            list.Add(default(T));
        }
    }
}
