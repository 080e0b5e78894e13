/*
 * Bridges the static Variables store to the Unity scene: Awake registers this component as
 * Variables.updater and OnDestroy clears it, so Variables can call back the *Changed methods that
 * re-raise inspector-wired UnityEvents. Its properties read and write Variables directly and raise
 * the matching event only when the value differs. Start raises the return-to-center event once so
 * listeners receive the starting value.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.ObjectModel;

/// <summary>
/// A non-generic serializable subclass lets this event type show up and be wired in the Unity
/// inspector.
/// </summary>
[System.Serializable]
public class UnityEventReadOnlyFreeModeResults : UnityEvent<ReadOnlyCollection<FreeModeResult>> { }

public class VariablesUpdater : MonoBehaviour
{
    public UnityEventBool OnReturnToCenterModeChanged;
    public bool ReturnToCenterMode {
        get { return Variables.ReturnToCenterMode; }
        // The setter raises no event itself; Variables.ReturnToCenterMode calls FreeModeChanged
        // through updater when the value changes.
        set { Variables.ReturnToCenterMode = value; }
    }

    public void FreeModeChanged() {
        OnReturnToCenterModeChanged.Invoke(Variables.ReturnToCenterMode);
    }


    public UnityEventBool OnLOSStepsChanged;
    public bool LOSSteps {
        get { return Variables.LOSSteps; }
        // Variables.LOSSteps is a plain field, so changes made there directly raise nothing unless
        // LOSStepsChanged is called.
        set {
            if (Variables.LOSSteps == value) { return; }
            Variables.LOSSteps = value;
            OnLOSStepsChanged.Invoke(Variables.LOSSteps); 
        }
    }

    public void LOSStepsChanged() {
        OnLOSStepsChanged.Invoke(Variables.LOSSteps);
    }

    public UnityEventInt ObjectiveOrderChanged; //<--- This enum is cast as an int through it's serialized property
    public ObjectiveOrders ObjectiveOrder {
        get { return Variables.ObjectiveOrder; }
        set {
            if (Variables.ObjectiveOrder == value) { return; }
            Variables.ObjectiveOrder = value;
            ObjectiveOrderChanged.Invoke((int)value); 
        }
    }

    public UnityEventInt OnUsableResultsNumberChanged;
    /// <summary>
    /// Called by the Variables.UsableResultsNumber setter after each real change of the count.
    /// </summary>
    public void UsableResultsNumberChanged() {
        OnUsableResultsNumberChanged.Invoke(Variables.UsableResultsNumber);
    }

    public UnityEventReadOnlyResults OnResultsChanged;
    public void ResultsChanged() {
        // Listeners get a read-only view of the live list, which changes with later additions.
        OnResultsChanged.Invoke(Variables.GetResults());
    }

    public UnityEventReadOnlyFreeModeResults OnFreeModeResultsChanged;
    public void FreeModeResultsChanged() {
        OnFreeModeResultsChanged.Invoke(Variables.GetFreeModeResults());
    }

    public UnityEventFloat OnHoldDurationChanged;
    public float HoldDuration {
        get { return Variables.HoldDuration; }
        set {
            if (Variables.HoldDuration == value) { return; }
            Variables.HoldDuration = value;
            HoldDurationChanged(); 
        }
    }

    public void HoldDurationChanged() {
        OnHoldDurationChanged.Invoke(Variables.HoldDuration);
    }

    public UnityEventFloat OnObjectiveSizeChanged;
    public float ObjectiveSize {
        get { return Variables.ObjectiveSize; }
        set {
            if (Variables.ObjectiveSize == value) { return; }
            Variables.ObjectiveSize = value;
            ObjectiveSizeChanged(); 
        }
    }

    public void ObjectiveSizeChanged() {
        OnObjectiveSizeChanged.Invoke(Variables.ObjectiveSize);
    }

    public UnityEventPatientCapability OnPatientCapabilityChanged;
    /// <summary>
    /// No setter wraps the capability or effort dictionaries; code that edits them must call these
    /// methods for listeners to hear about it. Both events share the same event type.
    /// </summary>
    public void PatientCapabilityChanged() {
        OnPatientCapabilityChanged.Invoke(Variables.PatientCapability);
    }

    public UnityEventPatientCapability OnPatientEffortChanged;
    public void PatientEffortChanged() {
        OnPatientEffortChanged.Invoke(Variables.PatientEffort);
    }


    public UnityEventBool OnGamePausedChanged;
    public bool GamePaused {
        get { return Variables.GamePaused; }
        set {
            if (Variables.GamePaused == value) { return; }
            Variables.GamePaused = value;
            OnGamePausedChanged.Invoke(value);
        }
    }

    public UnityEventBool OnPlatformsAreReadyChanged;
    public bool PlatformsAreReady {
        get { return Variables.PlatformsAreReady; }
        set {
            if (Variables.PlatformsAreReady == value) { return; }
            Variables.PlatformsAreReady = value;
            OnPlatformsAreReadyChanged.Invoke(value);
        }
    }

    public UnityEventFloat OnDisappearanceDelayChanged;
    public float DisappearanceDelay {
        get { return Variables.DisappearanceDelay; }
        set {
            if (Variables.DisappearanceDelay == value) { return; }
            Variables.DisappearanceDelay = value;
            OnDisappearanceDelayChanged.Invoke(value);
        }
    }

    public UnityEventInt OnDropTakenChanged;
    public UnityEventInt OnDropMissedChanged;
    public UnityEventInt OnDropTotalChanged;
    public int DropTaken {
        get { return Variables.DropTaken; }
        set { 
            if (Variables.DropTaken == value) { return; }
            Variables.DropTaken = value; 
            OnDropTakenChanged.Invoke(value);
            // The total is re-read after the write, so it already includes the new taken count.
            OnDropTotalChanged.Invoke(DropTotal);
        }
    }

    public int DropMissed {
        get { return Variables.DropMissed; }
        set {
            if (Variables.DropMissed == value) { return; }
            Variables.DropMissed = value;
            OnDropMissedChanged.Invoke(value);
            OnDropTotalChanged.Invoke(DropTotal);
        }
    }

    public int DropTotal
    {
        get { return Variables.DropTotal; }
    }

    private void Awake() {
        // Registration happens in Awake so it is in place before other components' Start methods
        // run.
        Variables.updater = this;
    }

    private void Start() {
        FreeModeChanged();
    }

    private void Update() {}
    private void OnDestroy() {
        // With updater null, the null-conditional calls in Variables do nothing instead of
        // reaching a destroyed component.
        Variables.updater = null;
    }
}
