using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The running mean covers only measures newer than maxDuration, and old ones are evicted lazily
/// when Average or Count is read.
/// </summary>
public class SlidingAverage
{
    private struct Measure
    {
        public float time;
        public float value;
    }

    private Queue<Measure> _measures = new Queue<Measure>();
    private float _maxDuration;
    private float _average;

    public float Average
    {
        get
        {
            CleanUp();
            return _average;
        }
    }

    public int Count
    {
        get
        {
            CleanUp();
            return _measures.Count;
        }
    }

    public SlidingAverage(float maxDuration = .5f)
    {
        _maxDuration = maxDuration;
    }

    public void AddValue(float value, float time)
    {
        _measures.Enqueue(new Measure() { time = time, value = value });

        if (_measures.Count == 1)
        {
            _average = value;
        }
        else
        {
            ValueAdded(value);
        }
    }

    public void AddValue(float value)
    {
        AddValue(value, Time.time);
    }

    private void ValueRemoved(float value)
    {
        // This undoes one sample from the mean; for example a mean of 15 over 3 values, minus 10,
        // gives (45-10)/2 = 17.5. It is called before Dequeue, so Count still includes the value;
        // removing the last value leaves a mean of 0.
        _average = _measures.Count == 1 ? 0 : (_average * _measures.Count - value) / (_measures.Count - 1);
    }

    private void ValueAdded(float value)
    {
        // Incremental mean: with a mean of 10 and a second value of 20, the mean becomes 10 + 10/2
        // = 15.
        _average += (value - _average) / _measures.Count;
    }

    private void CleanUp()
    {
        if (_measures.Count == 0) { return; }

        var measure = _measures.Peek();
        // Eviction compares against Time.time, so times passed to AddValue must be on the same
        // clock.
        while (measure.time + _maxDuration < Time.time)
        {
            ValueRemoved(measure.value);
            _measures.Dequeue();
            if (_measures.Count == 0) { break; }
            measure = _measures.Peek();
        }
    }
}
