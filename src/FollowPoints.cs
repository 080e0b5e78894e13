using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// OnPathEnded is never invoked by this class.
/// </summary>
public class FollowPoints : MonoBehaviour
{
    public UnityEvent OnPathEnded;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
