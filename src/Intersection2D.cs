using UnityEngine;

/// <summary>
/// Defines a type that holds information about an intersection between two 2D shapes.
/// </summary>
public struct Intersection2D
{        
    /// <summary>
    /// The type of intersection
    /// </summary>
    public enum Type
    {
        None, // No point of intersection
        Single, // Single intersection point
        Multiple, // Multiple intersection point (yet not infinite)
        Infinite // Infinite intersections points, for instance two shapes overlapping.
    }

    /// <summary>
    /// The type of intersection between the two shapes
    /// </summary>
    public Type type;
    
    /// <summary>
    /// The points of intersection between the two shapes. Empty in the case of none or infinite.
    /// </summary>
    public Vector2[] points;

    /// <summary>
    /// Empty arrays rather than null, so callers can enumerate points without a null check.
    /// </summary>
    public static Intersection2D None()
    {
        return new Intersection2D
        {
            type = Type.None,
            points = new Vector2[]{}
        };
    }

    public static Intersection2D Infinite()
    {
        return new Intersection2D
        {
            type = Type.Infinite,
            points = new Vector2[]{}
        };
    }

    public static Intersection2D Single(Vector2 intersectionPoint)
    {
        return new Intersection2D
        {
            type = Type.Single,
            points = new Vector2[] { intersectionPoint }
        };
    }

    /// <summary>
    /// The given array is stored as is, not copied.
    /// </summary>
    public static Intersection2D Multiple(Vector2[] intersections)
    {
        return new Intersection2D
        {
            type = Type.Multiple,
            points = intersections
        };
    }

    /// <summary>
    /// Picks the type from the point count; Infinite is never produced here and must be requested
    /// explicitly.
    /// </summary>
    public static Intersection2D Auto(Vector2[] intersections)
    {
        switch (intersections.Length)
        {
            case 0:
                return None();
            case 1:
                return Single(intersections[0]);
            default:
                return Multiple(intersections);
        }
    }
}
