using System.Collections.Generic;
using DigitalRuby.Tween;
using UnityEngine;

/// <summary>
/// Manages the honey jar filling process. Based on an observed fraction of pickups made by a bee, it changes the honey
/// level of the main jar gradually based on quantity taken from each pickup.
///
/// New jars are spawned and filled once the main one is empty, showing next jar(s) available.
/// </summary>
public class HoneyManager : MonoBehaviour
{
    [SerializeField] [Tooltip("The jars containing a Honey component in the hierarchy and ordered by the appearance order.")]
    private List<GameObject> _jars = new List<GameObject>();
    
    [SerializeField] [Tooltip("The main honey, the one in front of the player")]
    private Honey _mainJarHoney;

    private int _nextJarIdx = 0;

    private List<Honey> _honeys = new List<Honey>();

    /// <summary>
    /// Kept so a new pickup can stop an emptying animation that is still running.
    /// </summary>
    private ITween<float> _mainHoneyUnfill;

    private void Awake()
    {
        // Extra jars start hidden and are revealed one by one as the main jar empties.
        foreach (var jar in _jars)
        {
            jar.SetActive(false);
            // The list index matches _jars, which OnSecondaryJarScaledUp relies on.
            _honeys.Add(jar.GetComponentInChildren<Honey>());
        }
    }

    /// <summary>
    /// Gets the next jar gameobject, or null if none is left.
    /// </summary>
    private GameObject GetNewJar()
    {
        if (_nextJarIdx >= _jars.Count)
        {
            return null;
        }

        GameObject newJar = _jars[_nextJarIdx];

        _nextJarIdx++;

        return newJar;
    }

    public void OnDropTakenChanged(int dropTakenNumber)
    {
        // modulo pickup number such that the honey empties at the n-th pickup rather than overflow
        int percentageCountFromPickup = dropTakenNumber % Variables.PickupNumberGoal;
        float initialMainHoneyPercentage = _mainJarHoney.Percentage;
        float finalMainHoneyPercentage =
            (float) percentageCountFromPickup / Variables.PickupNumberGoal;

            
        if (_mainHoneyUnfill != null)
        {
            if (_mainHoneyUnfill.State == TweenState.Running)
            {
                // DoNotModify leaves the honey at its current level, which the next tween reads as
                // its start value.
                _mainHoneyUnfill.Stop(TweenStopBehavior.DoNotModify);
            }
        }
        
        // Only completes a jar when there is honey to fill; at zero with nothing in the jar it
        // just stays empty.
        if (percentageCountFromPickup == 0 && initialMainHoneyPercentage != 0)
        {
            gameObject.Tween(
                    "MainHoneyFill",
                    initialMainHoneyPercentage,
                    1,
                    0.5f,
                    TweenScaleFunctions.CubicEaseInOut,
                    tween => { _mainJarHoney.Percentage = tween.CurrentValue; },
                    tween =>
                    {
                        _mainHoneyUnfill = gameObject.Tween(
                            "MainHoneyUnfill",
                            1,
                            0,
                            2,
                            TweenScaleFunctions.CubicEaseOut,
                            tween2 => { _mainJarHoney.Percentage = tween2.CurrentValue; }
                        );
                    }
                );

           // The next jar is revealed immediately, while the main jar is still animating its fill.
           OnMainJarEmptied();
        }
        else
        {
            gameObject.Tween(
                "MainHoneyFill",
                initialMainHoneyPercentage,
                finalMainHoneyPercentage,
                2,
                TweenScaleFunctions.CubicEaseInOut,
                tween => { _mainJarHoney.Percentage = tween.CurrentValue; }
            );
        }
    }

    private void OnMainJarEmptied()
    {
        var newJar =  GetNewJar();
        if (newJar == null)
        {
            return;
        }

        newJar.SetActive(true);
        var jarTransform = newJar.transform;
        // Captured as a local so the callbacks keep this jar's index even if more jars appear
        // later.
        int idx = _nextJarIdx - 1;
        // The key includes the index so tweens of different jars don't replace each other.
        gameObject.Tween(
            $"JarScale {idx}",
            Vector3.zero,
            newJar.transform.localScale,
            0.5f,
            TweenScaleFunctions.CubicEaseOut,
            tween => { jarTransform.localScale = tween.CurrentValue; },
            tween => { OnSecondaryJarScaledUp(idx); }
            
        );
    }

    private void OnSecondaryJarScaledUp(int idx)
    {
        var honey = _honeys[idx];
        gameObject.Tween(
            $"JarFill {idx}",
            0,
            1,
            2,
            TweenScaleFunctions.CubicEaseOut,
            tween => { honey.Percentage = tween.CurrentValue; }
        );
    }
}
