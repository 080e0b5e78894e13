/*
 * Moves its GameObject toward a target each frame at up to Speed meters per second, or in a single
 * jump when Instantaneous is set. It also tweens its rotation to face the direction of travel. The
 * _over flag makes OnDestinationReached fire once per arrival and re-arms it when the target moves
 * away again. The most recent rotation tween is stopped when the component is disabled or
 * destroyed.
 */
using DigitalRuby.Tween;
using UnityEngine;
using UnityEngine.Events;

public class Follower : MonoBehaviour
{
    [SerializeField]
    private GameObject _objectToFollow;
    private Vector3 _position;
    /// <summary>
    /// True once the target is reached or when there is no target. It is cleared whenever the
    /// follower is more than 0.0001 away.
    /// </summary>
    private bool _over = false;

    [SerializeField]
    [Tooltip("The speed in meter/second of the follower")]
    public float Speed = 0.1f;

    [SerializeField]
    [Tooltip("Consider the follower having an infinite speed.")]
    public bool Instantaneous;

    [SerializeField]
    [Tooltip("Callback called when the follower has reached its destination. This may happen several times if the object to follow moves.")]
    public UnityEvent OnDestinationReached;

    private QuaternionTween _rotationTween;

    public GameObject ObjectToFollow
    {
        get
        {
            return _objectToFollow;
        }
        set
        {
            _objectToFollow = value;
            _over = ObjectToFollow == null;

            if (_over)
            {
                Debug.Log($"over is true for {gameObject.name}");
            }
        }
    }

    private void Start()
    {
        _over = ObjectToFollow == null;
    }

    private void Update()
    {
        // A follower with no target stays where it is.
        if (ObjectToFollow == null) return;
        var difference = ObjectToFollow.transform.position - transform.position;
        float distance = difference.magnitude;

        if (distance <= 0.0001f)
        {
            if (!_over)
            {
                _over = true;
                OnDestinationReached.Invoke();
            }
            return;
        }

        _over = false;

        _rotationTween = gameObject.Tween("Rotation", transform.rotation, Quaternion.LookRotation(difference, new Vector3(0, 1, 0)), 0.3f, TweenScaleFunctions.SineEaseOut, (tween) =>
        {
            transform.rotation = tween.CurrentValue;
        });


        if (Instantaneous)
        {
            transform.position = ObjectToFollow.transform.position;
            return;
        }

        // Caps the step so it never passes the target. Example: with a delta time of 0.02 and a
        // distance of 0.001, distance / dt = 0.05, which is below a Speed of 0.1. The step is then
        // exactly 0.001, and the next frame reports arrival.
        float speed = Mathf.Min(distance / Time.deltaTime, Speed);

        transform.position += difference.normalized * speed * Time.deltaTime;
    }

    private void ClearTweens()
    {
        if (_rotationTween != null)
        {
            _rotationTween.Stop(TweenStopBehavior.DoNotModify);
        }
    }

    private void OnDisable()
    {
        ClearTweens();
    }

    private void OnDestroy()
    {
        ClearTweens();
    }
}
