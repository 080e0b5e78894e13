using UnityEngine;

public class Fog : MonoBehaviour
{
    [SerializeField]
    private Transform camera;
    [SerializeField]
    private Material material;

    // Start is called before the first frame update
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        // A new material is made every frame and assigned with the camera position in _Camera;
        // the previous frame's one is destroyed.
        Destroy(GetComponent<MeshRenderer>().material);
        Material mat = new Material(material);

        mat.SetVector("_Camera", new Vector4(camera.position.x, camera.position.y, camera.position.z, 1));

        GetComponent<MeshRenderer>().material = mat;
    }
}
