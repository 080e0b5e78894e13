/*
 * Drives a bee along a fixed route by swapping its Follower target each time OnDestinationReached
 * fires. It goes slowly to HiveEntrance, faster to Pollen, then back to HiveEntrance with the
 * pollen following followPoint. It finishes slowly at Hive, where both objects are destroyed.
 * Hive, HiveEntrance and Pollen are not serialized and must be set by the creator before Start
 * runs.
 */
using UnityEngine;
[RequireComponent(typeof(Follower))]
public class PollenSeekerBee : MonoBehaviour
{
    /// <summary>
    /// Follow points for pollen
    /// </summary>
    [SerializeField]
    [Tooltip("Follow points for pollen")]
    GameObject followPoint;

    Follower _follower;

    [System.NonSerialized]
    public GameObject Hive;


    [System.NonSerialized]
    public GameObject HiveEntrance;

    [System.NonSerialized]
    public GameObject Pollen;

    void Awake()
    {
        _follower = GetComponent<Follower>();
    }

    void Start()
    {
        _follower.ObjectToFollow = HiveEntrance;
        _follower.Speed = 0.2f;
        _follower.OnDestinationReached.AddListener(GoToPollen);
    }

    void GoToPollen()
    {
        _follower.Speed = 0.7f;
        _follower.ObjectToFollow = Pollen;
        // Clearing the listeners first keeps only the next step attached, so one arrival never
        // triggers two steps.
        _follower.OnDestinationReached.RemoveAllListeners();
        _follower.OnDestinationReached.AddListener(TakePollenAndGoBackToEntrance);
    }

    void TakePollenAndGoBackToEntrance()
    {
        Pollen.GetComponent<Follower>().ObjectToFollow = followPoint;
        _follower.ObjectToFollow = HiveEntrance;
        _follower.OnDestinationReached.RemoveAllListeners();
        _follower.OnDestinationReached.AddListener(GoBackToHive);
    }

    void GoBackToHive()
    {
        _follower.Speed = 0.2f;
        _follower.ObjectToFollow = Hive;
        _follower.OnDestinationReached.RemoveAllListeners();
        _follower.OnDestinationReached.AddListener(Rest);
    }

    void Rest()
    {
        Destroy(Pollen);
        Destroy(gameObject);
    }
}
