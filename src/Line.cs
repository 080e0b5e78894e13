using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// Represent a straight line by a direction vector and a start vector.
/// </summary>
public class Line
{

	#region Variables and Properties

	/// <summary>
	/// Origin point of the line.
	/// </summary>
	public Vector2 start;

	/// <summary>
	/// The head of this line's direction vector
	/// </summary>
	public Vector2 direction { get { return _vector.normalized; } }

	/// <summary>
	/// The line's full vector, linking the start point with the end point.
	/// </summary>
	public Vector2 vector
	{
		get { return _vector; }
		set
		{
			// A zero-length vector is rejected because direction would normalize to zero and every
			// division by its components would fail.
			if (value.sqrMagnitude == 0f)
			{
				throw new ArgumentNullException("A line vector should not be null");
			}
			else
			{
				_vector = value;
			}
		}
	}
	private Vector2 _vector;
	#endregion

	#region Constructors

	/// <summary>
	/// Goes through the vector setter, so a zero vector throws here too.
	/// </summary>
	public Line(Vector2 start, Vector2 vector)
	{
		this.start = start;
		this.vector = vector;
	}

	/// <summary>
	/// Build a Line based on two poitns.
	/// </summary>
	/// <param name="start">Start point of the segment.</param>
	/// <param name="end">End point of the segment.</param>
	/// <returns></returns>
	public static Line WithPoints(Vector2 start, Vector2 end)
	{
		// Equal start and end points give a zero vector and throw.
		return new Line(start, end - start);
	}
	#endregion

	#region Methods

	/// <summary>
	/// Test if this line is parallel to other.
	/// </summary>
	/// <param name="other">The line to test against.</param>
	/// <returns>Return True if the line are parallels.</returns>
	public bool IsParallelTo(Line other)
	{
		// The unit directions are parallel when their cross product is zero.
		return Mathf.Abs(direction.x * other.direction.y - direction.y * other.direction.x) < Mathf.Epsilon;
	}

	/// <summary>
	/// Gets the intersection with another line.
	/// </summary>
	/// <param name="other">The line to evaluate with.</param>
	/// <returns>If the lines are parallel, a LineIntersection that is empty. Otherwise, a LineIntersection containning
	/// the interection point.</returns>
	public virtual Intersection2D IntersectionWith(Line other)
	{
		// Parallel lines are reported as Infinite, whether they coincide or not.
		if(IsParallelTo(other))
		{
			return Intersection2D.Infinite();
		}
		else
		{
			// Solves start + direction * t = other.start + other.direction * s for t; the lines are
			// not parallel, so the cross product of the directions is not zero.
			Vector2 startOffset = other.start - start;
			float t = (startOffset.x * other.direction.y - startOffset.y * other.direction.x) / (direction.x * other.direction.y - direction.y * other.direction.x);
			return Intersection2D.Single(start + direction * t);
		}
	}

	/// <summary>
	/// Check if this line intersect with a circle centered in (0,0), represented by its radius.
	/// If there is an intersection, return the points corresponding.
	/// </summary>
	/// <param name="radius"> The radius of the circle to evaluate with.</param>
	/// <returns> Array of Vector3 corresponding to the position of intersection</returns>
	public Vector2[] IntersectionsWithCircle(float radius = 1f)
	{
		// Direction is normalized, so a is always about 1.
		float a = (this.direction.x * this.direction.x) + (this.direction.y * this.direction.y);
		float b = 2 * ((this.start.x * this.direction.x) + (this.start.y * this.direction.y));
		// |start + direction * t|² = radius², so the constant term is |start|² - radius².
		float c = this.start.sqrMagnitude - radius * radius;
		float[] solutions = LOSUtilities.SolveEquation(a, b, c);
		return solutions.Select(solution => this.start + (this.direction * solution)).ToArray();
	}

	/// <summary>
	/// Get the orthogonal line based on the current direction. The has the same start point.
	/// </summary>
	/// <returns>A new line orthogonal to this one.</returns>
	public Line GetOrthogonal()
	{
		return new Line(start, new Vector2(direction.y, -direction.x));
	}

	/// <summary>
	/// Get the angle between this line and the unit vector in the same unit. (By Y source line)
	/// </summary>
	/// <returns>The absolute angle.</returns>
	public float GetAbsoluteAngle()
	{
		float angle = Vector2.SignedAngle(new Vector2(1, 0), direction); // abscissa source
		// Maps SignedAngle's -180..180 range to 0..360; for example -90 becomes 270.
		return angle < 0 ? 360 + angle : angle;
	}

	/// <summary>
	/// Computes the slope of the line.
	/// </summary>
	/// <returns>a float for the slope of the line.</returns>
	public float GetSlope()
	{
		// Infinite or NaN for a vertical line, since direction.x is 0.
		return direction.y / direction.x;
	}

	/// <summary>
	/// Computes the Y parameter of the line equation when X is 0.
	/// </summary>
	/// <returns>a float with the computed value.</returns>
	public float GetYWhenXIs0()
	{
		return start.y - GetSlope() * start.x;
	}

	/// <summary>
	/// Computes the y value corresponding to the given X.
	/// </summary>
	/// <param name="x">The x value to use.</param>
	/// <returns>The computed y.</returns>
	public float GetY(float x)
	{
		return GetSlope() * x + GetYWhenXIs0();
	}

	#endregion
}
