/*
 * Static extension helpers for sequences: splitting at the first element that matches, grouping
 * runs of matching elements or matching neighbour pairs into lists, and writing 2D points to a
 * text file. SplitAtFirst and the pair version of SplitToSequences enumerate the source more than
 * once, so the input should yield the same elements each time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Provides various methods to manipulate IEnumerable objects.
/// </summary>
public static class IEnumerableUtilities
{
    /// <summary>
    /// Counts the elements before the first match, then returns lazy Take and Skip over the
    /// original collection; e.g. [1,2,-1,3] with x&lt;0 gives [1,2] and [-1,3]. With no match the
    /// first part is the whole collection and the second is empty.
    /// </summary>
    public static (IEnumerable<T>, IEnumerable<T>) SplitAtFirst<T>(this IEnumerable<T> collection,
        Predicate<T> first)
    {
        int skipNum = 0;
        foreach (var elem in collection)
        {
            if (first(elem))
            {
                break;
            }

            skipNum++;
        }

        return (collection.Take(skipNum), collection.Skip(skipNum));
    }

    /// <summary>
    /// Sequences into lists: Ex [1,2,3,-1,4,5] => [[1,2,3],[4,5]]. Inverse of a concatenation.
    /// </summary>
    public static List<List<T>> SplitToSequences<T>(this IEnumerable<T> collection, Predicate<T> predicate)
    {
        bool newWindow = true;
        List<List<T>> toReturn = new List<List<T>>();
        foreach (var elem in collection)
        {
            if (predicate(elem))
            {
                if (newWindow)
                {
                    newWindow = false;
                    toReturn.Add(new List<T>());
                }

                toReturn.Last().Add(elem);
            }
            else
            {
                newWindow = true;
            }
        }

        return toReturn;
    }

    /// <summary>
    /// Pair version: when (previous, elem) satisfies the predicate both join the current list, e.g.
    /// [1,2,3,7,8] with b==a+1 gives [[1,2,3],[7,8]].
    /// </summary>
    public static List<List<T>> SplitToSequences<T>(this IEnumerable<T> collection,
        Predicate<(T, T)> predicate)
    {
        bool newWindow = true;
        List<List<T>> toReturn = new List<List<T>>();

        // Empty input gives no lists, and a single element gives none either because it forms no
        // pair.
        if (collection.Count() == 0)
        {
            return toReturn;
        }

        T previous = collection.First();
        bool previousElemAlreadyAppended = false;
        foreach (var elem in collection.Skip(1))
        {
            if (predicate((previous, elem)))
            {
                if (newWindow)
                {
                    newWindow = false;
                    toReturn.Add(new List<T>());
                }

                // The flag stops an element shared by two consecutive matching pairs from being
                // added twice.
                if (!previousElemAlreadyAppended)
                {
                    toReturn.Last().Add(previous);
                }

                toReturn.Last().Add(elem);
                previousElemAlreadyAppended = true;
            }
            else
            {
                newWindow = true;
                previousElemAlreadyAppended = false;
            }

            previous = elem;
        }

        return toReturn;
    }

    /// <summary>
    /// Writes the value records (pairs x-y) in a file (reusable for r scripts)
    /// </summary>
    public static void WriteInFile(this IEnumerable<Vector2> valueRecords, string filename)
    {
        List<string> lines = new List<string>();
        foreach (var record in valueRecords)
        {
            // Commas from culture-specific decimal separators become dots, so each line is x, a
            // tab, then y with dot decimals.
            lines.Add($"{record.x}\t{record.y}".Replace(",","."));
        }

        File.WriteAllLines(filename, lines.ToArray());
    }
}
