/*
 * Binary-search helpers for a List<T> that must already be sorted ascending by its IComparable<T>
 * order. The index methods return null when nothing qualifies. The element methods wrap them and
 * turn that null into NoSuchElementException. When there are duplicates, List.BinarySearch may
 * land on any of the equal entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class DichotomousSearch
{
    public static int? FindIndexOfClosestElementAboveOrEqual<T>( this List<T> collection , T searchedVal )
        where T : IComparable<T>
    {
        if ( collection.Count == 0 ){
            return null;
        }

        var res = collection.BinarySearch ( searchedVal );
        if ( res >= 0 ){
            return res;
        }

        // A miss gives the complement of the insertion point, which is the index of the first
        // larger element. For [1,3,5] and 4 that is 2, so 5 is returned; searching 6 gives 3,
        // which is past the end and yields null.
        res = ~res;

        if ( res < collection.Count )
        {
            return res;
        }

        return null;
    }

    public static int? FindIndexOfClosestElementBelowOrEqual<T>( this List<T> collection , T searchedVal )
        where T : IComparable<T>
    {
        if ( collection.Count == 0 ){
            return null;
        }

        var res = collection.BinarySearch ( searchedVal );
        if ( res >= 0 ){
            return res;
        }

        // One before the insertion point is the last smaller element. For [1,3,5] and 4 this gives
        // 1 (value 3); searching 0 gives -1 and so null.
        res = ~res - 1;

        if ( res >= 0 ){
            return res;
        }

        return null;
    }

    public static int? FindIndexOfElement<T>( this List<T> collection , T searchedVal )
        where T : IComparable<T>
    {
        // No empty check is needed here: on an empty list BinarySearch returns a negative value,
        // which maps to null.
        var res = collection.BinarySearch ( searchedVal );

        if ( res < 0 ){
            return null;
        }

        return res;
    }

    public static T FindClosestElementAboveOrEqual<T>( this List<T> collection , T searchedVal )
        where T : IComparable<T>
    {
        var res = collection.FindIndexOfClosestElementAboveOrEqual ( searchedVal );
        
        if ( res is int i ){
            return collection[i];
        }
        else
        {
            throw new NoSuchElementException ();
        }
    } 

    public static T FindClosestElementBelowOrEqual<T>( this List<T> collection , T searchedVal )
        where T : IComparable<T>
    {
        var res = collection.FindIndexOfClosestElementBelowOrEqual ( searchedVal );
        
        if ( res is int i ){
            return collection[i];
        }
        else
        {
            throw new NoSuchElementException ();
        }
    } 

    public static T FindElement<T>( this List<T> collection , T searchedVal )
        where T : IComparable<T>
    {
        var res = collection.FindIndexOfElement ( searchedVal );

        if ( res is int i ){
            return collection[i];
        }
        else
        {
            throw new NoSuchElementException ();
        }
    }
}

[Serializable]
public class NoSuchElementException : Exception
{
    public NoSuchElementException() {}
    public NoSuchElementException(string message) 
        : base(message) {}
    public NoSuchElementException(string message, Exception inner) 
        : base(message, inner) {}

    protected NoSuchElementException(
        System.Runtime.Serialization.SerializationInfo info,
        System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
}
