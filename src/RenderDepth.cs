/*
 * Makes the attached camera render a depth texture, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RenderDepth : MonoBehaviour
{
    private void OnEnable()
    {
        GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
    }
}
