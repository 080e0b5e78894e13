using UnityEngine;

/// <summary>
/// Extras for Vector2.
/// </summary>
public static class Vector2Extras
{
	/// <summary>
	/// Projects a point on a line in 2D space. The projected point is the closest point on the line to the refered point.
	/// </summary>
	/// <param name="that">The orifginal point.</param>
	/// <param name="a">Line origin.</param>
	/// <param name="b">Line target.</param>
	/// <returns>The projectef point.</returns>
	public static Vector2 ProjectOnLine(this Vector2 that, Vector2 a, Vector2 b)
	{
		// Direction is normalized, so the dot product gives a length along the line; a equal to b
		// gives a zero direction and returns a.
		Vector2 lineDir = (b - a).normalized;
		Vector2 diff = Vector2.Dot(that - a, lineDir) * lineDir;
		return a + diff;
	}

	/// <summary>
	/// Projects a point on a line in 2D space. The projected point is the closest point on the line to the refered point.
	/// </summary>
	/// <param name="that">The orifginal point.</param>
	/// <param name="a">Line origin.</param>
	/// <param name="lineDir">Line target direction.</param>
	/// <returns>The projectef point.</returns>
	public static Vector2 ProjectOnLineDir(this Vector2 that, Vector2 a, Vector2 lineDir)
	{
		// lineDir is used as given; it must be a unit vector or the result is scaled by its
		// length.
		Vector2 diff = Vector2.Dot(that - a, lineDir) * lineDir;
		return a + diff;
	}

	/// <summary>
	/// Return the absolute angle of the current vector in degree (in the X/Y planes).
	/// </summary>
	/// <param name="that"></param>
	/// <returns>The absolute angle of the given vector oriented on the XY plane.</returns>
	public static float AbsoluteAngleXZ(this Vector2 that)
	{
		// Measured from the +Y axis, not +X, and mapped to (0, 360].
		float angle = Vector2.SignedAngle(new Vector3(0, 1), that); // ordinate source

		return angle <= 0 ? angle + 360 : angle;
	}

	public static Vector3 XYtoXZ(this Vector2 that)
	{
		return new Vector3(that.x, 0, that.y);
	}

	public static Vector3 XYtoXY(this Vector2 that)
	{
		return new Vector3(that.x, that.y, 0);
	}
}
