using System.Collections.Generic;
using UnityEngine;
public static class LOSUtilities
{
    /// <summary>
    /// Solve a second degree equation using <paramref name="a"/> * x² + <paramref name="b"/> * x + <paramref name="c"/> = 0.
    /// </summary>
    /// <param name="a">Coefficient of x².</param>
    /// <param name="b">Coefficient of x.</param>
    /// <param name="c">Independent coefficient.</param>
    /// <returns>Array of X solutions.</returns>
    public static float[] SolveEquation(float a, float b, float c)
	{
		// Discriminant: negative gives no root, zero one root, positive two roots in ascending
		// order when a is positive.
		float delta = b * b - 4 * a * c;
		if (delta < 0)
		{
			// No solution.
			return new float[0];
		}
		else if (delta == 0)
		{
			// One solution
			return new float[] { -b / (2 * a) };
		}
		else
		{
			// Two solutions
			return new float[] { (-b - Mathf.Sqrt(delta)) / (2 * a), (-b + Mathf.Sqrt(delta)) / (2 * a) };
		}
	}

	/// <summary>
	/// Wraps any angle into [0, 360); for example -30 becomes 330 and 725 becomes 5.
	/// </summary>
	public static float AbsoluteAngleDeg(float angle)
	{
		while (angle < 0)
		{
			angle += 360;
		}
		return angle % 360;
	}


	public static int AbsoluteAngleDeg(int angle)
	{
		while (angle < 0)
		{
			angle += 360;
		}
		return angle % 360;
	}

	/// <summary>
	/// Return the absolute angle of the current vector in degree (in the X/Z planes).
	/// </summary>
	/// <param name="vector"></param>
	/// <returns>The absolute angle of the given vector oriented on the XZ plane.</returns>
	public static float AbsoluteAngleXZ(this Vector3 vector)
	{
		Vector3 axis = new Vector3(1, 0, 0); // X
		Vector3 axis2 = new Vector3(0, 1, 0); // Y

		float angle = Vector3.SignedAngle(axis, vector, axis2);
		// Uses <= so an angle of exactly 0 maps to 360, giving the range (0, 360].
		return angle <= 0 ? angle + 360 : angle;
	}

	/// <summary>
	/// Return the absolute angle of the current vector in degree (in the X/Y planes).
	/// </summary>
	/// <param name="vector"></param>
	/// <returns>The absolute angle of the given vector oriented on the XY plane.</returns>
	public static float AbsoluteAngleXY(this Vector3 vector)
	{
		Vector3 axis = new Vector3(1, 0, 0); // X
		Vector3 axis2 = new Vector3(0, 0, 1); // Z

		float angle = Vector3.SignedAngle(axis, vector, axis2);
		return angle <= 0 ? angle + 360 : angle;
	}

	public static float InverseLerpUnclamped(float a, float b, float r)
	{
		// A zero-width range returns 0 instead of dividing by zero.
		if (b == a)
		{
			return 0.0f;
		}
		return (r - a) / (b - a);
	}

	/// <summary>
	/// Every hit along the path is kept if the filter accepts its collider; the order follows
	/// whatever SphereCastAll returns.
	/// </summary>
	public static List<GameObject> SphereRaycastFromTo(Vector3 start, Vector3 destination, float radius, System.Predicate<Collider> filter)
	{
		Vector3 direction = destination - start;

		RaycastHit[] hits = Physics.SphereCastAll(start, radius, direction.normalized, direction.magnitude);

		List<GameObject> gos = new List<GameObject>();
		foreach (RaycastHit hit in hits)
		{
			if (filter(hit.collider))
				gos.Add(hit.collider.gameObject);
		}
		return gos;
	}
}
