using UnityEngine;

public class Segment : Line
{
	public Segment(Vector2 start, Vector2 vector)
		: base(start, vector)
	{

	}

	/// <summary>
	/// Build a Segment based on two poitns.
	/// </summary>
	/// <param name="start">Start point of the segment.</param>
	/// <param name="end">End point of the segment.</param>
	/// <returns></returns>
	public static Segment WithPoints(Vector2 start, Vector2 end)
	{
		return new Segment(start, end - start);
	}

	/// <summary>
	/// Get the progression relative to the current progress.
	/// </summary>
	/// <param name="point">Point to evalaute. (may not be on the segment) </param>
	/// <returns>Progress percentage. zero at the start, one at the end.
	/// may be negative or more than 1.</returns>
	public float GetProgressOf(Vector2 point)
	{
		Vector2 end = start + vector;
		// A vertical segment has no x extent, so progress is measured along y instead.
		if(vector.x == 0)
		{
			return LOSUtilities.InverseLerpUnclamped(start.y, end.y, point.y);
		}
		return LOSUtilities.InverseLerpUnclamped(start.x, end.x, point.x);
	}

	public override Intersection2D IntersectionWith(Line line)
	{
		Intersection2D intersection = base.IntersectionWith(line);
		switch (intersection.type)
		{
			case Intersection2D.Type.None:
			case Intersection2D.Type.Infinite:
				return intersection;
			case Intersection2D.Type.Single:
				Vector2 point = intersection.points[0];
				float progress = GetProgressOf(point);
				// Only points between the segment's ends, inclusive, count as an intersection.
				if (0 <= progress && progress <= 1)
				{
					return intersection;
				}
				return Intersection2D.None();
			default:
				throw new System.ApplicationException("This case should not happen.");
		}
	}

	/// <summary>
	/// The point must fall within both segments: this one first, then the other one, whose result
	/// is returned.
	/// </summary>
	public Intersection2D IntersectionWith(Segment segment)
	{
		Intersection2D intersection = IntersectionWith((Line)segment);
		switch (intersection.type)
		{
			case Intersection2D.Type.None:
			case Intersection2D.Type.Infinite:
				return intersection;
			case Intersection2D.Type.Single:
				Vector2 point = intersection.points[0];
				float progress = GetProgressOf(point);
				if (0 <= progress && progress <= 1)
				{
					return segment.IntersectionWith((Line)this);
				}
				return Intersection2D.None();
			default:
				throw new System.ApplicationException("This case should not happen.");
		}
	}

}
