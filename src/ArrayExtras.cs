using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Extensions methods for arrays. See this file as a collection of functions implementing missing useful functions
/// applicable to Array objects.
/// </summary>
public static class ArrayExtras
{
    /// <summary>
    /// Gets the first index of an element in an array satisfying a condition
    /// </summary>
    public static int? GetFirstIndexOf<T>(this T[] that, Predicate<T> predicate)
    {
        int index = 0;
        foreach (var elem in that)
        {
            if (predicate(elem))
            {
                return index;
            }

            index++;
        }
        return null;
    }
    
    /// <summary>
    /// Splits an IEnumerable into many lists separated by the cases where the predicate is true
    /// </summary>
    public static List<List<T>> Split<T>(this IEnumerable<T> that, Predicate<T> predicate)
    {
        List<List<T>> toReturn = new List<List<T>>();

        // A new list starts only after a false element, so consecutive true elements share one
        // list.
        bool needToAddNewList = true;

        foreach (var elem in that)
        {
            // Kept elements are the ones matching; non-matching elements act as separators and are
            // dropped.
            if (predicate(elem))
            {
                if (needToAddNewList)
                {
                    toReturn.Add(new List<T>(1));
                    needToAddNewList = false;
                }
                
                toReturn.Last().Add(elem);
            }
            else
            {
                needToAddNewList = true;
            }
        }

        return toReturn;
    }
}
