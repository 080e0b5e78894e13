using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class FlowerManager : MonoBehaviour
{
    // Start is called before the first frame update
    private void Start()
    {
        // Exactly one child is shown, at random; Random.Range with int bounds excludes the upper
        // one, and a flower with no children throws.
        SelectFlower().SetActive(true);
    }

    private GameObject SelectFlower()
    {
        // Select the object whose index is a random value between 0 and the transform's child count.
        return transform.GetChild(Random.Range(0, transform.childCount)).gameObject;
    }

    /// <summary>
    /// The callback attaches only to the first explosion that has a particle system, so it runs at
    /// most once per call even though every explosion plays.
    /// </summary>
    public void DoParticleExplosion(UnityAction actionOnParticleStart = null)
    {
        if (actionOnParticleStart != null)
        {
            // Look for the first valid particle
            var explosion = GetComponentsInChildren<ParticleExplosion>().Where(p => p.HasParticleSystem()).FirstOrDefault();

            if (explosion != null)
            {
                explosion.OnParticulesStart.AddListener(actionOnParticleStart);
            }
        }

        foreach (var explosion in GetComponentsInChildren<ParticleExplosion>())
        {
            explosion.Play();
        }
    }
}
