using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public static class SortedListExtras
{
    //closest greater key. Throws if element not found.
    public static T ClosestGreaterKey<T, U>(this SortedList<T, U> that, T element) where T : IComparable
    {
        var idx = that.ClosestGreaterKeyIdx(element);
        if (idx >= 0)
        {
            return that.Keys.ElementAt(idx);
        }
        // The exception type here is ArgumentNullException, even though no argument is null.
        throw new ArgumentNullException("Element not found");
    }

    //closest greater key index. Returns -1 if element not found.
    public static int ClosestGreaterKeyIdx<T, U>(this SortedList<T, U> that, T element) where T : IComparable
    {
        // Keys are copied to a list on every call, so each lookup is O(n) despite the binary
        // search.
        var idx = that.Keys.ToList().BinarySearch(element);
        if (idx >= 0)
        {
            return idx;
        }
        // The complement of a negative BinarySearch result is the insertion point; if it equals
        // Count, every key is smaller than the element.
        if (~idx >= that.Count)//not found 
        {
            return -1; 
        }

        return ~idx;
    }

    
    //closest lower key. Throws if element not found.
    public static T ClosestLowerKey<T, U>(this SortedList<T, U> that, T element) where T : IComparable
    {
        var idx = that.ClosestLowerKeyIdx(element);
        if (idx >= 0)
        {
            return that.Keys.ElementAt(idx);
        }
        throw new ArgumentNullException("Element not found");
    }

    //closest lower key index. Returns -1 if element not found.
    public static int ClosestLowerKeyIdx<T, U>(this SortedList<T, U> that, T element) where T : IComparable
    {
        var idx = that.Keys.ToList().BinarySearch(element);
        if (idx >= 0)
        {
            return idx;
        }

        // An insertion point of 0 means every key is larger, so there is no lower key.
        if (~idx == 0)//not found 
        {
            return -1;
        }

        return ~idx - 1;
    }
}
