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
		// Compares component ratios of the unit directions; an axis-aligned line gives a zero
		// component, so these divisions can yield infinity or NaN.
		float coefficientA = other.direction.x / this.direction.x;
		float coefficientB = other.direction.y / this.direction.y;
		return Mathf.Abs(coefficientA-coefficientB) < Mathf.Epsilon;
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
			float commonDirectionX = direction.x - other.direction.x;
			float commonDirectionY = direction.y - other.direction.y;
			// A zero difference on either axis would divide by zero, so no point is returned.
			if(commonDirectionX == 0f || commonDirectionY == 0f)
			{
				return Intersection2D.None();
			}
			float commonStartX = other.start.x - start.x;
			float commonStartY = other.start.y - start.y;
			return Intersection2D.Single(new Vector2(commonStartX / commonDirectionX, commonStartY / commonDirectionY));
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
		// c is the negative radius itself, not the radius squared, so only radius 1 gives the unit
		// circle.
		float c = -radius;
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
