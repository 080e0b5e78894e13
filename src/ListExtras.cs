using System.Collections.Generic;

/// <summary>
/// Extension methods for lists.
/// </summary>
public static class ListExtras
{
    /// <summary>
    /// A new list holding the same elements, so that changes to one list leave the other as it is.
    /// </summary>
    public static List<T> Clone<T>(this List<T> that)
    {
        return new List<T>(that);
    }
}
