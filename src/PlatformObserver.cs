using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using BravadorEvents;
using SolviraDevelopment.StaticVR.Gestures;
using SolviraDevelopment.PlatformPackage.StateObserver;
using SolviraDevelopment.PlatformPackage.MoveObservers;

using Debug = UnityEngine.Debug;
/// <summary>
/// Class to know when the platforms are ready to give usable inputs.
/// </summary>
public class PlatformObserver : MonoBehaviour
{
    public float WaitedShakeSqrMagnitude => _waitedShakeSqrMagnitude;
    public float WaitAfterShake => _waitAfterShake;

    /// <summary>
    /// The event is called when the platforms are considered ready to give usable inputs.
    /// </summary>
    [SerializeField]
    [Tooltip("The event is called when the platforms are considered ready to give usable inputs.")]
    UnityEvent _onPlatformReady;

    /// <summary>
    /// The approximated waited squared magnitude the platforms does on start
    /// </summary>
    [SerializeField]
    [Tooltip("The approximated waited squared magnitude the platforms does on start")]
    float _waitedShakeSqrMagnitude = 0.25f;

    /// <summary>
    /// The minimum time (in seconds) to wait after the shake to consider the platforms ready.
    /// </summary>
    [SerializeField]
    [Tooltip("The minimum time (in seconds) to wait after the shake to consider the platforms ready.")]
    float _waitAfterShake = 1f;


    /// <summary>
    /// If set to true the platform will be considered ready since the very beginning of this script
    /// execution, this is useful for testing though gamepad controller though.
    /// </summary>
    [SerializeField]
    [Tooltip("If set to true the platform will be considered ready since the very beginning of this script" +
        "execution, this is useful for testing though gamepad controller though."
        )]
    bool _debugInstantReady;

    /// <summary>
    /// Never read in the shown code; readiness is announced through _onPlatformReady instead.
    /// </summary>
    bool _ready;
    StateHandler<PlatformObserver> _stateHandler;

    /// <summary>
    /// The start state decides readiness: with _debugInstantReady the handler starts already in
    /// Ready, otherwise it starts by waiting for the start shake.
    /// </summary>
    void Awake()
    {
        if (!_debugInstantReady)
        {
            _stateHandler = new StateHandler<PlatformObserver>
                (new PlatformObserverStates.WaitingForShake(this));
        }
        else
        {
            _stateHandler = new StateHandler<PlatformObserver>
                (new PlatformObserverStates.Ready(this));
        }
    }
    void Update()
    {
        // Every state transition, including the one that ends in SetReady, is driven from this
        // per-frame call, so disabling the component freezes readiness detection.
        _stateHandler.Execute();
    }
    /// <summary>
    /// Called by a state once readiness is reached; listeners such as Player.PlatformReady get
    /// their input source switched here.
    /// </summary>
    public void SetReady()
    {
        _ready = true;
        _onPlatformReady.Invoke();
    }
}
