using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A Drop is instantiated to the flower when the timing game begin,
/// and the player must touch it with its collider to "Hit" it.
/// A Drop has a lifetime, and needs to be destroyed after this time.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class Drop : MonoBehaviour
{
    [SerializeField, Tooltip("Each entering of the player in the drop can be listened through this callback.")]
    public UnityEvent OnPlayerEnter;
    
    [SerializeField, Tooltip("Each exiting of the player from the drop can be listened through this callback.")]
    public UnityEvent OnPlayerExit;
    
    /// <summary> Called when this drop is taken. </summary>
    [SerializeField, Tooltip("Called when this drop is taken.")]
    public UnityEvent OnPlayerTaken;
    
    /// <summary> Called when the player has failed to take this drop in time. </summary>
    [SerializeField, Tooltip("Called when the player has failed to take this drop in time.")]
    public UnityEvent OnPlayerMissed;

    /// <summary> The visual timer </summary>
    [SerializeField, Tooltip("The visual timer")]
    private Timer _timer;
    /// <summary> The pollen prefab</summary>
    [SerializeField, Tooltip("The pollen prefab")]
    private GameObject _pollenPrefab;
    [SerializeField]
    private FlowerManager _flowerManager;
    [SerializeField]
    private AudioClip _takenSound;
    [SerializeField, Tooltip("The sound, the drop do when it disappears.")]
    private AudioClip _poofSound;
    [SerializeField]
    private AudioClip _missedSound;
    /// <summary>
    /// The maximum amount of time to pickup the drop
    /// </summary>
    [SerializeField, Tooltip("The maximum amount of time to pickup the drop")]
    private float _timeUnpop = 10;
	/// <summary>
	/// Once timed out or taken, a new value is only stored. Before that, a running countdown
	/// restarts from zero with the new limit.
	/// </summary>
	public float TimeUnpop
	{
		get
		{
			return _timeUnpop;
		}
		set
		{
            if (_timeUnpop == value)
                return;
            if (_timeUnpopIsOut)
            {
                _timeUnpop = value;
                return;
            }
            _timeUnpop = value;
            if (_timeUnpopCountCoroutine != null)
            {
                StopCoroutine(_timeUnpopCountCoroutine);
                // The restart counts from zero, so time already waited is discarded.
                _timeUnpopCountCoroutine = StartCoroutine(TimeUnpopCount());
            }
            if (_timeLeftUnpop < _timeUnpop)
            {
                _timeLeftUnpop = _timeUnpop;
            }
        }
	}

    /// <summary>
    /// The maximum amount of time to pickup the drop
    /// </summary>
    private float _timeLeftUnpop = -1;
    private AudioSource _audioSource;
    private Vector3 _baseScale;
    private bool _timeUnpopIsOut;
    private Coroutine _timeUnpopCountCoroutine;
    private Coroutine _hitCoroutine;

    /// <summary>
    /// Both the hit and the time-out disable the collider, so this is true after either.
    /// </summary>
    public bool IsDisappearing { get => !GetComponent<SphereCollider>().enabled; }

    void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
        // Captured once so Scale is always relative to the starting size.
        _baseScale = transform.localScale;
    }
	
    void Start()
    {
        _timeUnpopCountCoroutine = StartCoroutine(TimeUnpopCount());
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            OnPlayerEnter.Invoke();
            // A zero hold takes the drop on contact; otherwise the hold timer starts and leaving
            // stops it.
            if (Variables.HoldDuration == 0)
            {
                Hit();
            }
            else
            {
                _timer.TotalTime = Variables.HoldDuration;
                _timer.Launch();
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            OnPlayerExit.Invoke();
            _timer.Stop();
        }
    }

    /// <summary>
    /// Call that when the player touch inside the collider of the drop.
    /// </summary>
    public void Hit()
    {
        // Later hits are ignored, so pollen and sounds are produced once.
        if (_hitCoroutine != null)
            return;
        _hitCoroutine = StartCoroutine(HitCoroutine());
    }

    private IEnumerator HitCoroutine()
    {
        // The hit waits out a pause before taking effect.
        while (Variables.GamePaused)
        {
            yield return new WaitForEndOfFrame();
        }
        // Stop the timer
        StopCoroutine(_timeUnpopCountCoroutine);
        _timeUnpopIsOut = true;
        // deactivate the collider
        GetComponent<SphereCollider>().enabled = false;
        _timer.Stop();
        // Pull the player
        Player player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
        Follower pollen = Instantiate(_pollenPrefab, player.FollowPoint.transform.position, Quaternion.identity).GetComponent<Follower>();
        pollen.ObjectToFollow = player.FollowPoint;
        player.FollowingPollen = pollen;
        // Play the drop pop animation
        GetComponent<Animator>().SetTrigger("Taken");
        // Play the sound
        _audioSource.clip = _takenSound;
        _audioSource.Play();

        // The poof clip replaces the taken clip on the shared AudioSource when the callback runs.
        _flowerManager.DoParticleExplosion(() =>
        {
            _audioSource.clip = _poofSound;
            _audioSource.Play();
        });

        OnPlayerTaken.Invoke();
    }

    public void Scale(float newScale)
    {
        // Only x and z scale; base (1,1,1) with newScale 2 gives (2,1,2).
        transform.localScale = new Vector3(_baseScale.x * newScale, _baseScale.y, _baseScale.z * newScale);
    }

    private IEnumerator TimeUnpopCount()
    {
        // Wait before destroying the drop
        // The motionvr module may pause the time, this avoid this weird behaviour
        float prevTime = Time.timeSinceLevelLoad;
        float timeCounter = 0;
        // Paused frames are not counted: a limit of 10 with 3 s paused times out after about 13 s.
        while(timeCounter < _timeUnpop) {
            yield return new WaitForEndOfFrame();
            float now = Time.timeSinceLevelLoad;
            timeCounter+=Variables.GamePaused ? 0 : (now - prevTime);
            prevTime = now;
        }
        TimeOut();
    }

    private void TimeOut()
    {
        _timeUnpopIsOut = true;
        GetComponent<SphereCollider>().enabled = false;
        _timer.Stop();
        _audioSource.clip = _missedSound;
        _audioSource.Play();
        GetComponent<Animator>().SetTrigger("Missed");
        OnPlayerMissed.Invoke();
    }
    
    private void OnDestroy() {
        StopCoroutine(_timeUnpopCountCoroutine);
    }
}
