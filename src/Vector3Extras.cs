/*
 * Projects a Vector3 to a Vector2 by dropping y (XZ) or z (XY).
 */
using UnityEngine;

public static class Vector3Extras
{
    public static Vector2 XZ(this Vector3 that) {
        return new Vector2(that.x, that.z);
    }

    public static Vector2 XY(this Vector3 that) {
        return new Vector2(that.x, that.y);
    }
}
