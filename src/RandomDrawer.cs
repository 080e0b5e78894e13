/*
 * Weighted random selection: the weights are turned into running totals, and each draw picks the
 * closest running total at or above a uniform value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class RandomDrawer
{
    public static List<T> Draw<T>( IEnumerable<(T obj , float prob)> objectProbabilities , float number )
    {
        var res = new List<T> (  );

        var probs = new List<float> ();
        var sumOfProb = 0f;
        foreach ( var objectProb in objectProbabilities.Select( objectProb => objectProb.prob ) ){
            sumOfProb += objectProb;
            probs.Add ( sumOfProb );
        }

        for ( int i = 0 ; i < number ; i++ )
        {
            var rand = UnityEngine.Random.Range( 0 , sumOfProb );
            // Example: weights 0.2, 0.3 and 0.5 give totals [0.2, 0.5, 1.0]; a draw of 0.35 falls
            // to index 1.
            var prob = probs.FindIndexOfClosestElementAboveOrEqual(rand).Value;

            res.Add ( objectProbabilities.ElementAt(prob).Item1 );
        }
        return res;
    }

    public static T Draw<T>( IEnumerable<(T obj , float prob)> objectProbabilities )
    {
        return Draw( objectProbabilities , 1 )[0];
    }
}
