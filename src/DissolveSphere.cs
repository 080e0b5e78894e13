using UnityEngine;

public class DissolveSphere : MonoBehaviour
{
    private Material mat;
    // Start is called before the first frame update
    void Start()
    {
        mat = GetComponent<Renderer>().material;
    }

    // Update is called once per frame
    void Update()
    {
        // Sin divided by 2 plus 0.5 keeps the amount in 0 to 1, cycling every 2π seconds.
        mat.SetFloat("_DissolveAmount", (Mathf.Sin(Time.time) / 2) + 0.5f);
    }
}
