/*
 * Holds a 2D circle as a center and a radius kept non-negative, and tests whether a point lies
 * inside by comparing squared distance with squared radius, boundary included.
 */
using UnityEngine;

/// <summary>
/// Defines a circle (in two dimensions)
/// </summary>
public struct Circle2D
{
    public Vector2 center;

    private float _radius;
    public float radius
    {
        get => _radius;
        set => _radius = Mathf.Abs(value);
    }

    public Circle2D(Vector2 center, float radius = 1)
    {
        this.center = center;
        _radius = Mathf.Abs(radius);
    }

    public bool Contains(Vector2 point)
    {
        return Vector2.SqrMagnitude(point - center) <= radius * radius;
    }
}
