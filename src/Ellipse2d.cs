using System.Linq;
using UnityEngine;

/// <summary>
/// Defines a 2D ellipse using an X and Y axis. The ellipse is defined for a 0-centered system, when translating in
/// world space, please use the Ellipse2DExtensions utilities to help converting back and forth this reference
/// system.
///
/// Use a circle is, you set the two axis equal.
///
/// Warning mathematical context:
///
/// You must understand that manipulating 2D shapes is only defined for a mathematical context. Doing this in a
/// world's context with scaling is possible but very complex to understand in more mathematical terms. Please be
/// aware of this as you might expect wrong results in context of scaling in world space.
/// </summary>
public class Ellipse2D
{
    public Vector2 center;
    
    /// <summary>
    /// Both axes are stored as absolute values, so a negative argument mirrors nothing and only
    /// sets the length.
    /// </summary>
    private float _xAxis;
    public float xAxis
    {
        get => _xAxis;
        set => _xAxis = Mathf.Abs(value);
    }
    
    private float _yAxis;
    public float yAxis
    {
        get => _yAxis;
        set => _yAxis = Mathf.Abs(value);
    }

    public Ellipse2D(Vector2 center, float xAxis, float yAxis)
    {
        this.center = center;
        this.xAxis = xAxis;
        this.yAxis = yAxis;
    }

    /// <summary>
    /// Checks whether or not the ellipse contains a certain point. The point is also considered contained if it is
    /// on the outer-rim of the ellipse
    /// </summary>
    public bool Contains(Vector2 point)
    {
        // The test ignores center and uses the raw point, so callers must pass a point already
        // relative to the center.
        float x = point.x;
        float y = point.y;
        // Zero axes divide by zero here: a point with x or y nonzero on a zero axis gives infinity
        // and is outside.
        return x*x / (xAxis * xAxis) + y * y / (yAxis * yAxis) - 1 <=0;
    }

    /// <summary>
    /// Computes and returns the intersections pointes between this ellipse and an infinite line
    /// </summary>
    public Intersection2D IntersectionsWithLine(Line line)
    {
        // Degenerate ellipse collapsed to the origin: only a line passing through the origin
        // counts as touching it.
        if (xAxis == 0 && yAxis == 0)
        {
            if (line.start.x * line.direction.y - line.start.y * line.direction.x == 0)
            {
                return Intersection2D.Single(new Vector2(0, 0));
            }
            else
            {
                return Intersection2D.None();
            }
        }

        // Zero x-axis collapses the ellipse to a vertical segment of length 2*yAxis around center,
        // e.g. yAxis 1 spans y from -1 to 1.
        if (xAxis == 0)
        {
            var diameter = new Vector2(0, yAxis*2);
            return new Segment(center - diameter/2, diameter).IntersectionWith(line);
        }
        else if (yAxis == 0)
        {
            var diameter = new Vector2(xAxis * 2, 0);
            return new Segment(center - diameter / 2, diameter).IntersectionWith(line);
        }
        else
        {
            // Substituting y = slope*x + c into x²/b + y²/a = 1 and multiplying by a*b gives the
            // quadratic solved below.
            var a = yAxis * yAxis;
            var b = xAxis * xAxis;

            // A vertical line x = start.x has no slope, so y is solved instead:
            // b*y² + a*(x² - b) = 0.
            if (line.direction.x == 0)
            {
                return Intersection2D.Auto(LOSUtilities.SolveEquation(b, 0, a * (line.start.x * line.start.x - b))
                    .Select(y => new Vector2(line.start.x, y)).ToArray());
            }
            
            var slope = line.GetSlope();
            var yWhenX0 = line.GetYWhenXIs0();
            
            var x2Coeff = b * slope * slope + a;
            var xCoeff = 2 * b * slope * yWhenX0;
            var constantCoeff = b * (yWhenX0 * yWhenX0 - a);

            // Each real root x is turned back into a point on the line; the root count decides
            // None, Single or Multiple.
            return Intersection2D.Auto(LOSUtilities.SolveEquation(x2Coeff, xCoeff, constantCoeff)
                .Select(x => new Vector2(x, line.GetY(x))).ToArray());
        }
    }

    /// <summary>
    /// Computes and returns the intersections pointes with a segment
    /// </summary>
    public Intersection2D IntersectionsWithSegment(Segment segment)
    {
        // Intersects the infinite carrying line first, then keeps only points whose progress along
        // the segment lies in [0, 1], ends included.
        Intersection2D lineIntersection = IntersectionsWithLine(segment);

        switch (lineIntersection.type)
        {
            case Intersection2D.Type.None:
                return lineIntersection;
            case Intersection2D.Type.Single:
            case Intersection2D.Type.Multiple:
                // Filtering may drop every point, so the result is rebuilt with Auto rather than
                // keeping the line's type.
                return Intersection2D.Auto(lineIntersection.points.Where(point =>
                {
                    var progressOfPoint = segment.GetProgressOf(point);
                    return 0 <= progressOfPoint && progressOfPoint <= 1;
                }).ToArray());
            default:
                // Infinite is never produced by IntersectionsWithLine, so reaching here means an
                // unexpected type.
                throw new System.ApplicationException("This case should not happen.");
        }
    }

    public override string ToString()
    {
        return
            $"Ellipse with center={center}, x-axis={xAxis}, yAxis={yAxis}";
    }
}
