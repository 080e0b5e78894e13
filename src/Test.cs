using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Test : MonoBehaviour
{
    /// <summary>
    /// A 5 s window means all three test values, added at 0, 0.5 and 1 s, are present together
    /// before any is evicted.
    /// </summary>
    private SlidingAverage _slidingAverage = new SlidingAverage(5); // max duration is 5s
    private int _measurements;

    void Start()
    {
        _slidingAverage.AddValue(10);
        StartCoroutine(AddCoroutine(15, .5f)); // test to add value in the future
        StartCoroutine(AddCoroutine(20, 1)); // test to add value in the future
    }

    IEnumerator AddCoroutine(float value, float time)
    {
        yield return new WaitForSeconds(time);
        _slidingAverage.AddValue(value);
    }

    void Update()
    {
        // The log fires only when Count changes, which includes evictions because Count runs the
        // cleanup.
        if (_slidingAverage.Count != _measurements)
        {
            _measurements = _slidingAverage.Count;
            Debug.Log($"New average: {_slidingAverage.Average}({_slidingAverage.Count} elements).");
        }
    }
}
