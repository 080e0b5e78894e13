/*
 * Every frame, even in edit mode, writes this transform's up-facing plane to the material's _Plane
 * vector as normal xyz plus distance.
 */
using UnityEngine;

[ExecuteAlways]
public class ClippingPlane : MonoBehaviour
{
    public Material material;

    // Update is called once per frame
    void Update()
    {
        Plane plane = new Plane(transform.up, transform.position);
        Vector4 planeValue = new Vector4(plane.normal.x, plane.normal.y, plane.normal.z, plane.distance);

        material.SetVector("_Plane", planeValue);
    }
}
