/*
 * Moves the player from balance-platform input and runs the pollen delivery loop with the hive.
 * Until PlatformReady swaps _getMove, every frame keeps the player at its start position. After
 * that, Update turns the input into an offset scaled by DistanceFromCenter, passes the step to a
 * sphere sweep that hits Drop objects, and tweens the facing. Assigning FollowingPollen fires
 * _onPollenReceived, whose body is chosen by ReturnToCenterModeChanged: in return-to-center mode
 * the pollen is handed over only inside the Center trigger, otherwise it goes straight into the
 * honey and a new item is spawned.
 */
using UnityEngine;
using UnityEngine.Events;
using SolviraDevelopment.PlatformPackage.StaticVR;
using DigitalRuby.Tween;

[RequireComponent(typeof(SphereCollider), typeof(Animator), typeof(AudioSource))]
public class Player : MonoBehaviour
{
    delegate Vector3 MoveDelegate();
    delegate void PollenReceived();

    /// <summary>
    /// Each move of the player can be listened through this callback.
    /// </summary>
    [SerializeField]
    [Tooltip("Each move of the player can be listened through this callback.")]
    public UnityEventVector2 OnPlayerMoved;

    /// <summary>
    /// Player is returned to center on ReturnToCenterMode.
    /// </summary>
    [SerializeField]
    [Tooltip("Player is returned to center on ReturnToCenterMode.")]
    public UnityEvent OnReturnToCenter;

    /// <summary>
    /// The point where objects should follow the character.
    /// </summary>
    [SerializeField]
    [Tooltip("The point where objects should follow the character.")]
    GameObject _followPoint;
    public GameObject FollowPoint => _followPoint;

    /// <summary>
    /// The honey container.
    /// </summary>
    [SerializeField]
    [Tooltip("The honey container.")]
    Honey _honey;

    /// <summary>
    /// The hive.
    /// </summary>
    [SerializeField]
    [Tooltip("The hive.")]
    GameObject _hive;
    
    /// <summary>
    /// The spawner.
    /// </summary>
    [SerializeField]
    [Tooltip("The spawner.")]
    Spawner _spawner;


    /// <summary>
    /// Local position captured in Awake; each frame's move is an offset from it, so zero input puts
    /// the player back here.
    /// </summary>
    Vector3 _initialPosition;
    SphereCollider _sphereCollider;
    Animator _animator;
    AudioSource _audioSourceHiveReturnSound;
    /// <summary>
    /// Up vector for LookRotation; look directions have z forced to 0, so the player turns within
    /// the XY plane.
    /// </summary>
    Vector3 _upVector;

    MoveDelegate _getMove;

    Follower _followingPollen;
    public Follower FollowingPollen
    {
        get => _followingPollen;
        set
        {
            _followingPollen = value;

            // A non-null pollen ends any collecting and runs the mode's delivery callback. In the
            // non-return mode that callback resets FollowingPollen to null, so HasPollen below is
            // read afterwards and ends up false.
            if (value != null)
            {
                TakingDrop = null;
                _onPollenReceived();
            }

            _animator.SetBool("HasPollen", FollowingPollen != null);
        }
    }

    Drop _takingDrop;
    Drop TakingDrop
    {
        get => _takingDrop;
        set
        {
            _takingDrop = value;
            _animator.SetBool("Collect", _takingDrop != null);
        }
    }

    // Kind of optimisation: the delegate is set when the state ReturnToCenter mode changes.
    PollenReceived _onPollenReceived;

    bool _inCenter;
    bool _hasMissedADrop;

    void Awake()
    {
        _initialPosition = transform.localPosition;
        _sphereCollider = GetComponent<SphereCollider>();
        _animator = GetComponent<Animator>();
        _audioSourceHiveReturnSound = GetComponent<AudioSource>();

        // No movement until the platform is ready
        _getMove = () => new Vector3(0, 0, 0);

        // Runs in Awake so the hive visibility and the pollen callback match the current mode
        // before any pollen arrives.
        ReturnToCenterModeChanged(Variables.ReturnToCenterMode);
    }


    void Start()
    {
        _upVector = new Vector3(0, 0, -1);
    }

    public Vector3 GetLookDirection(Vector3 direction)
    {
        // While a drop is in contact, the player faces the drop rather than its direction of
        // travel.
        Vector3 lookDirection = (TakingDrop == null) ? direction : TakingDrop.transform.position - transform.position;
        lookDirection.z = 0;
        return lookDirection;
    }

    public void PlatformReady()
    {
        Debug.Log("PlatformReady");
        _getMove = GetMoveXY;
    }

    public void ReturnToCenterModeChanged(bool on)
    {
        if (on)
        {
            _hive.SetActive(true);

            _onPollenReceived = delegate
            {
                if (_inCenter)
                {
                    IsArrivedAtCenter();
                }
                else
                {
                    _hive.GetComponent<Animator>().SetTrigger("Waiting");
                }
            };
        }
        else
        {
            _hive.SetActive(false);
            _onPollenReceived = delegate
            {
                _honey.DropPollen(FollowingPollen.gameObject);
                FollowingPollen = null;
                _spawner.Spawn();
            };

            // Switching the mode off while carrying pollen delivers it at once, since no Center
            // visit will.
            if (FollowingPollen)
            {
                _onPollenReceived();
            }
        }
    }

    Vector3 GetMoveXY()
    {
        var move = GetMoveInput();
        OnPlayerMoved.Invoke(move);
        return new Vector3(move.x, move.y, 0);
    }

    Vector2 GetMoveInput()
    {
        var totalWeight = StaticVR_Manager.Input.GetTotalWeight(true);

        // A total platform weight outside the range from 2 up to but not including 2000 gives a
        // zero move, which holds the player at its start position.
        if (totalWeight >= 2 && totalWeight < 2000)
        {
            return LOS.PlatformInputHandler.GetFinalPosition(Variables.PatientHeight);
        }
        return new Vector2(0, 0);
    }

    /// <summary>
    /// Called on entering Center and, in return mode, when pollen arrives while the player is
    /// already inside. Nothing happens unless there is pollen to deliver or a missed drop to clear;
    /// either case ends with a new spawn and OnReturnToCenter.
    /// </summary>
    void IsArrivedAtCenter()
    {
        if (FollowingPollen == null && !_hasMissedADrop)
        {
            return;
        }
        else if (FollowingPollen != null)
        {
            _hive.GetComponent<Animator>().SetTrigger("Receive");
            _honey.DropPollen(FollowingPollen.gameObject);
            _audioSourceHiveReturnSound.Play();
            FollowingPollen = null;
        }
        else
        {
            _hasMissedADrop = false;
            _hive.GetComponent<Animator>().SetTrigger("Idle");
        }

        _spawner.Spawn();
        OnReturnToCenter.Invoke();
    }

    public void OnDropMissed()
    {
        _hive.GetComponent<Animator>().SetTrigger("Waiting");
        _hasMissedADrop = true;
    }

    void Update()
    {
        // Skipped while time is paused, so the player neither moves nor hits drops.
        if (Time.timeScale == 0) return;
        HandleInputMove();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Drop"))
        {
            TakingDrop = other.gameObject.GetComponent<Drop>();
        }
        else if (other.CompareTag("Center"))
        {
            _inCenter = true;
            IsArrivedAtCenter();
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Drop"))
        {
            TakingDrop = null;
        }
        else if (other.CompareTag("Center"))
        {
            _inCenter = false;
        }
    }

    void HandleInputMove()
    {
        var before = transform.position;

        // Position the character according to inputs
        var myMove = _getMove();
        // Example: a move of (0.5, 0, 0) with a DistanceFromCenter of 2 puts the player 1 unit
        // along x from its start.
        var newPos = _initialPosition + myMove * Variables.DistanceFromCenter;
        transform.localPosition = newPos;

        var after = transform.position;

        var movement = after - before;
        var speed = movement.magnitude;

        // do not not destroy pollen while charging speed!
        if (Variables.HoldDuration == 0)
        {
            // Passes the old and new positions and the collider's world-space radius (scaled by
            // lossyScale.x), keeping only colliders that carry a Drop; each one returned has Hit
            // called.
            var raycastHits = LOSUtilities.SphereRaycastFromTo(
                before,
                after,
                transform.lossyScale.x * _sphereCollider.radius,
                (c) => c.gameObject.GetComponent<Drop>() != null);

            foreach (var hit in raycastHits)
            {
                hit.GetComponent<Drop>().Hit();
            }
        }


        // Facing changes only on a real step; the rotation eases toward the look direction over
        // 0.3 seconds with a sine ease-out.
        if (speed > 0)
        {
            var lookDirection = GetLookDirection(movement);

            // rotate the player towards the look direction
            gameObject.Tween(
                "Rotation",
                transform.rotation,
                Quaternion.LookRotation(lookDirection, _upVector),
                0.3f,
                TweenScaleFunctions.SineEaseOut,
                (tween) =>
                {
                    transform.rotation = tween.CurrentValue;
                });
        }
    }
}
