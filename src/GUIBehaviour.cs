/*
 * Binds a session's settings and results screen to the shared static Variables store. Start copies
 * the stored values into the controls, then clears _ignoreInput so later control changes flow back
 * through the guarded handlers into Variables or the VariablesUpdater. It also wires the nine
 * preset toggles and waits two frames before selecting the stored preset and disappearance delay.
 * Choosing a preset leaves only some of the four directional effort sliders usable, parking the
 * others at their minimum with their values cached in Variables; capability changes recompute each
 * effort slider's maximum, and that step reads the same caches. Result callbacks format drop
 * counts and per-record or averaged figures into text fields, and Update refreshes the session
 * timer label every frame.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System;
using System.Globalization;
using System.Threading;
using SolviraDevelopment.PlatformPackage.MotionVR;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SolviraDevelopment.Parameters;

public class GUIBehaviour : MonoBehaviour
{
    /// <summary>
    /// Read by Update each frame; either may be left unassigned, since Update checks both before
    /// use.
    /// </summary>
    public Text durationLabel;
    public Slider sessionDurationSlider;
    /// <summary>
    /// The rows containing all necessary elements for displaying free mode results.
    /// </summary>
    [SerializeField, Tooltip("The rows containing all necessary elements for displaying free mode results.")]
    List<GameObject> _freeModeResults = new List<GameObject>();
    /// <summary>
    /// The rows containing all necessary elements for displaying normal mode results.
    /// </summary>
    [SerializeField, Tooltip("The rows containing all necessary elements for displaying normal mode results.")]
    List<GameObject> _normalModeResults = new List<GameObject>();

    /// <summary>
    /// Receives most parameter changes from the guarded handlers, instead of those handlers writing
    /// Variables directly.
    /// </summary>
    [SerializeField]
    VariablesUpdater _variablesUpdater;

    /// <summary>
    /// Fields prefixed "_last" show the most recent record; the others show means over usable
    /// records or totals.
    /// </summary>
    [Header("Results fields")]
    [SerializeField]
    Text _dropText;
    [SerializeField]
    Text _dropGPText;
    [SerializeField]
    Text _dropTotalGPText;
    /// <summary>
    /// Filled with TextMeshPro sprite tags, one per digit, by NumberToTextMeshProText.
    /// </summary>
    [SerializeField, Tooltip("Drop taken text in chalkboard")]
    TextMeshProUGUI _panelDropTakenText;
    [SerializeField, Tooltip("Drop total text in chalkboard")]
    TextMeshProUGUI _panelDropTotalText;
    [SerializeField]
    Text _usableRecordsText;
    [SerializeField]
    Text _reactionTimeText;
    [SerializeField]
    Text _velocityText;
    [SerializeField]
    Text _endExcursionText;
    [SerializeField]
    Text _maxExcursionText;
    [SerializeField]
    Text _meanDeviationText;
    [SerializeField]
    Text _exitsCountText;
    [SerializeField]
    Text _collectTimeText;
    [SerializeField]
    Text _lastUsableRecordsText;
    [SerializeField]
    Text _lastReactionTimeText;
    [SerializeField]
    Text _lastVelocityText;
    [SerializeField]
    Text _lastEndExcursionText;
    [SerializeField]
    Text _lastMaxExcursionText;
    [SerializeField]
    Text _lastMeanDeviationText;
    [SerializeField]
    Text _lastExitsCountText;

    [Header("Parameters fields")]
    [SerializeField]
    Toggle _returnToCenterModeToggle;
    [SerializeField]
    Toggle _losStepsToggle;
    [SerializeField]
    SliderBlock _holdDurationSlider;
    [SerializeField]
    SliderBlock _disappearanceDelaySlider;
    [SerializeField]
    SliderBlock _objectiveSizeSlider;
    [SerializeField]
    Dropdown _objectiveOrderDropdown;

    [SerializeField]
    Toggle _flexibleSupport;
    /// <summary>
    /// Assigned in Start, after OnFlexibleSupportToggled has already run once.
    /// </summary>
    UIEnabler _flexibleSupportEnabler;

    /// <summary>
    /// List of all toggles useful for Preset functionality.
    /// </summary>
    [Header("Preset toggles")]
    [SerializeField, Tooltip("Preset toggles in order, starting from center and then front to FrontLeft, their callbacks will be binded through code for simplicity sake.")]
    List<Toggle> _presetsToggle = new List<Toggle>();

    [SerializeField]
    GameObject _practitionerCenter;

    [Header("Capability sliders")]
    [SerializeField]
    SliderBlock _frontSlider;
    [SerializeField]
    SliderBlock _rightSlider;
    [SerializeField]
    SliderBlock _backSlider;
    [SerializeField]
    SliderBlock _leftSlider;

    [Header("Effort sliders")]
    [SerializeField]
    SliderBlock _frontEffortSlider;
    [SerializeField]
    SliderBlock _rightEffortSlider;
    [SerializeField]
    SliderBlock _backEffortSlider;
    [SerializeField]
    SliderBlock _leftEffortSlider;
    [SerializeField]
    SliderBlock _globalEffortSlider;
    /// <summary>
    /// Its option index matches the position in _presetsToggle, so Start can use the stored value
    /// to pick the toggle to switch on.
    /// </summary>
    [SerializeField, Tooltip("GP presets")]
    Dropdown _gpPresetsDropdown;

    /// <summary>
    /// Each shows its effort slider's raw value as a whole percent, such as "35%".
    /// </summary>
    [Header("Effort texts")]
    [SerializeField]
    Text _frontEffortText;
    [SerializeField]
    Text _rightEffortText;
    [SerializeField]
    Text _backEffortText;
    [SerializeField]
    Text _leftEffortText;

    [Header("Patient height settings")]
    [SerializeField]
    InputField _patientHeightField;
    [SerializeField, Tooltip("The start button will be available only if patient height > 0cm")]
    Button _startButton;

    [Header("Others")]
    [SerializeField]
    ModuleValuesImporter _moduleValuesImporter;

/// <summary>
/// Runs each frame: the slider value becomes the session duration, and the label shows the seconds
/// remaining when a duration is set, or the elapsed seconds otherwise.
/// </summary>
void Update(){
if(sessionDurationSlider){
Variables.session_duration = sessionDurationSlider.value;
}

// Abs keeps an overrun positive, and F0 rounds; e.g. duration 300 with 120.4 s elapsed gives
// "180s", and 300 s with 310 s elapsed gives "10s". A missing GameManager counts as 0 s elapsed.
if(durationLabel){
durationLabel.text = Mathf.Abs((Variables.session_duration > 0 ? Variables.session_duration - (GameManager.Instance?._elapsedTime??0.0f) : GameManager.Instance?._elapsedTime??0.0f)).ToString("F0")+"s";
}
}
    /// <summary>
    /// Starts true so the guarded handlers return early while Start is still loading stored values
    /// into the controls.
    /// </summary>
    bool _ignoreInput = true;

    /// <summary>
    /// Runs as a coroutine so the last two steps can happen after later frames end.
    /// </summary>
    IEnumerator Start()
    {
        // Comma decimal separator issue is gone.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

        // Runs while _ignoreInput is still true, so it only shows the stored value. The 0..2
        // factor maps to the -100..100 slider range; e.g. 1.2 gives 20.
        _globalEffortSlider.SetValue(Variables.PatientGlobalEffort * 100 - 100);

        // From this point on, any guarded handler raised by the assignments below goes on to push
        // its value back into Variables or the updater.
        _ignoreInput = false;

        // The dropdown option order is taken to match the ObjectiveOrders enum order, the same
        // cast used in reverse in OnObjectiveOrderDropdownValueChanged.
        _objectiveOrderDropdown.value = (int)Variables.ObjectiveOrder;

        _holdDurationSlider.SetValue(Variables.HoldDuration);
        _objectiveSizeSlider.SetValue(Variables.ObjectiveSize);
        _losStepsToggle.isOn = Variables.LOSSteps;

        _flexibleSupport.isOn = Variables.FlexibleSupport;
        // Called directly so the stored FlexibleSupport value reaches the MotionVR manager even if
        // setting isOn raises no change.
        OnFlexibleSupportToggled(Variables.FlexibleSupport);
        _flexibleSupportEnabler = _flexibleSupport.GetComponent<UIEnabler>();

        // Later read at the end of Start to choose which preset toggle to switch on.
        _gpPresetsDropdown.value = Variables.PresetIndex;

        int index = 0;
        foreach (var capabilitySlider in new[] { _rightSlider, _frontSlider, _leftSlider, _backSlider })
        {
            if (capabilitySlider)
            {
                capabilitySlider.SetValue(Variables.PatientCapability[index]);
            }
            // PatientCapability is indexed by angle in degrees, so the step is 90: right is 0,
            // front 90, left 180, back 270. The index advances for a missing slider too.
            index += 90;
        }
        index = 0;
        foreach (var effortSlider in new[] { _rightEffortSlider, _frontEffortSlider, _leftEffortSlider, _backEffortSlider })
        {
            // We change the value of the PatientEffort from percentage to Value for unity command.
            // PatientEffort has a value between 0 % and 200 % but slider only has a value between -100 and 100.
            // Also, increasing the effort value will give a minus value => -X % => value = 1 - (X/100) => value = (100 - X)/100
            effortSlider.SetValue(Variables.PatientEffort[index]*100 - 100);
            // Sets this direction's maximum from the capability that was just loaded. It can lower
            // the value just set, or disable the slider.
            UpdatePatientEffortSliderMax(index);
            index += 90;
        }

        // This toggle is optional, unlike the LOS steps toggle set above.
        if (_returnToCenterModeToggle)
        {
            _returnToCenterModeToggle.isOn = Variables.ReturnToCenterMode;
        }

        // Preset for "Centre"
        _presetsToggle[0].onValueChanged.AddListener(on =>
        {
            // Each listener acts only when its toggle turns on, so switching a toggle off never
            // changes the preset. The index of each toggle matches the dropdown value that
            // OnPresetSelected writes for its direction.
            if (on) OnPresetSelected(Directions.None);
        });
        // Preset for "Front"
        _presetsToggle[1].onValueChanged.AddListener(on =>
        {
            if (on) OnPresetSelected(Directions.Front);
        });

        // Preset for "FrontRight"
        _presetsToggle[2].onValueChanged.AddListener(on =>
        {
            if (on) OnPresetSelected(Directions.Front | Directions.Right);
        });

        // Preset for "Right"
        _presetsToggle[3].onValueChanged.AddListener(on =>
        {
            if (on) OnPresetSelected(Directions.Right);
        });

        // Preset for "RightBack"
        _presetsToggle[4].onValueChanged.AddListener(on =>
        {
            if (on) OnPresetSelected(Directions.Right | Directions.Back);
        });

        // Preset for "Back"
        _presetsToggle[5].onValueChanged.AddListener(on =>
        {
            if (on) OnPresetSelected(Directions.Back);
        });

        // Preset for "BackLeft"
        _presetsToggle[6].onValueChanged.AddListener(on =>
        {
            if (on) OnPresetSelected(Directions.Back | Directions.Left);
        });

        // Preset for "Left"
        _presetsToggle[7].onValueChanged.AddListener(on =>
        {
            if (on) OnPresetSelected(Directions.Left);
        });

        // Preset for "LeftFront"
        _presetsToggle[8].onValueChanged.AddListener(on =>
        {
            if (on) OnPresetSelected(Directions.Front | Directions.Left);
        });

        // Result rows for return-to-center mode are shown only in that mode, and the free-mode
        // rows only outside it; unassigned entries are skipped.
        foreach (GameObject row in _normalModeResults)
        {
            row?.SetActive(Variables.ReturnToCenterMode);
        }
        foreach (GameObject row in _freeModeResults)
        {
            row?.SetActive(!Variables.ReturnToCenterMode);
        }

        if (_moduleValuesImporter)
        {
            _moduleValuesImporter.gameObject.SetActive(true); // fix for continue previous session
        }

        // Must be at the end so that variables such as PresetIndex will be set before (and not overwriten by defaulting at 0 in Preset callbacks initialization).
        // Moving it to LateStart() and using a WaitUntil doesn't fix since Start() is already outdated on OnValueChanged bindings in this component. We must move them in waituntil lambda aswell
        yield return new WaitForEndOfFrame();
        
        // The dropdown value must lie between 0 and 8 to index the toggle list. Turning the toggle
        // on runs OnPresetSelected, which writes the same index back to the dropdown and to
        // PresetIndex.
        _presetsToggle[_gpPresetsDropdown.value].isOn = true;
        // Must be at the end to avoid resetting the disappearanceDelay value
        yield return new WaitForEndOfFrame();
        _disappearanceDelaySlider.SetValue(Variables.DisappearanceDelay);
    }

    /// <summary>
    /// Writes the same taken and total counts into three formats: a combined "taken / total" label,
    /// two plain labels, and two sprite-digit chalkboard texts.
    /// </summary>
    public void DropChanged()
    {
        // The non-breaking spaces keep "taken / total" from being split across lines.
        _dropText.text = $"{Variables.DropTaken}\u00A0/\u00A0{Variables.DropTotal}";
        _dropGPText.text = Variables.DropTaken.ToString();
        _dropTotalGPText.text = Variables.DropTotal.ToString();
        _panelDropTakenText.text = NumberToTextMeshProText(Variables.DropTaken);
        _panelDropTotalText.text = NumberToTextMeshProText(Variables.DropTotal);
    }

    /// <summary>
    /// Turns each character of the decimal string into a sprite tag that uses that character as its
    /// index; e.g. 42 gives &lt;sprite index="4"&gt;&lt;sprite index="2"&gt;.
    /// </summary>
    static string NumberToTextMeshProText(int number)
    {
        var spriteTagFormat = "<sprite index=\"{0}\">";

        // Aggregate concatenates the tags in digit order, starting from an empty string.
        return number.ToString().Select(digit => string.Format(spriteTagFormat, digit)).Aggregate("", (aggregate, nextElement) => aggregate + nextElement);
    }

    public void UsableResultsNumberChanged(int usableRecordNumber)
    {
        // The share is computed against DropTaken and rounded; e.g. 6 usable of 8 taken gives "6
        // (75%)".
        _usableRecordsText.text = $"{usableRecordNumber} ({Mathf.RoundToInt((float)usableRecordNumber / Variables.DropTaken * 100)}%)";

        // The mean comes from Variables, not from a collection passed in, so it reflects whatever
        // results Variables holds at call time.
        LOS.Result meanBetweenUsableResults = Variables.GetMeanOfUsableResults();

        _reactionTimeText.text = $"{meanBetweenUsableResults.reactionTime:F2}";
        _velocityText.text = $"{meanBetweenUsableResults.meanVelocity:F2}";
        // Excursion and directional-control ratios are shown as whole numbers after multiplying by
        // 100; e.g. 0.456 becomes 46.
        _endExcursionText.text = $"{Mathf.RoundToInt(meanBetweenUsableResults.endExcursion*100)}";
        _maxExcursionText.text = $"{Mathf.RoundToInt(meanBetweenUsableResults.maxExcursion * 100)}";
        _meanDeviationText.text = $"{Mathf.RoundToInt(meanBetweenUsableResults.directionalControl * 100)}";

        foreach (Text text in new[] { _reactionTimeText, _velocityText, _endExcursionText, _maxExcursionText, _meanDeviationText })
        {
            // Forces the layout to rebuild now, so containers sized by these texts fit the new
            // strings in the same frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(text.GetComponent<RectTransform>());
        }
    }

    public void ResultsChanged(ReadOnlyCollection<LOS.Result> results)
    {
        // Last() throws on an empty collection, so callers must pass at least one result.
        var lastResult = results.Last();

        // Shows "Oui" only when the last record is fully usable and more than one result exists;
        // otherwise it shows "Non".
        _lastUsableRecordsText.text = lastResult.isFullyUsable && results.Count > 1 ? "Oui" : "Non";
        // reactionTime is nullable; a missing value shows "0.0" rather than an empty string.
        _lastReactionTimeText.text = lastResult.reactionTime.HasValue ? $"{lastResult.reactionTime:F2}" : "0.0";
        _lastVelocityText.text = $"{lastResult.meanVelocity:F2}";
        _lastEndExcursionText.text = $"{Mathf.RoundToInt(lastResult.endExcursion * 100)}";
        _lastMaxExcursionText.text = $"{Mathf.RoundToInt(lastResult.maxExcursion * 100)}";
        _lastMeanDeviationText.text = $"{Mathf.RoundToInt(lastResult.directionalControl * 100)}";
    }

    public void FreeModeResultsChanged(ReadOnlyCollection<FreeModeResult> freeModeResults)
    {
        // Kept as a float so the final division in the aggregate is not integer division.
        float resultCount = freeModeResults.Count();

        // The seed starts both sums at 0, and each step returns a new accumulated result. The last
        // lambda turns the sums into means; e.g. exits 2 and 4 with times 3 and 5 give 3.0 and
        // 4.00.
        var meanBetweenResults = freeModeResults.Aggregate(new FreeModeResult { ExitsCount = 0, CollectingTime = 0 }, (FreeModeResult sum, FreeModeResult element) => {
            return new FreeModeResult { ExitsCount = sum.ExitsCount + element.ExitsCount, CollectingTime = sum.CollectingTime + element.CollectingTime };//aggregation result of all objects added up in one before the final Func
        }
                             , (FreeModeResult sum) => {
                                 return new FreeModeResult { ExitsCount = sum.ExitsCount / resultCount, CollectingTime = sum.CollectingTime / resultCount };//final Func result by dividing above aggregated result by resultCount gives desired result.
                             });

        _exitsCountText.text = $"{meanBetweenResults.ExitsCount:F1}";
        _collectTimeText.text = $"{meanBetweenResults.CollectingTime:F2}";
        // Only the collect-time text is rebuilt immediately.
        LayoutRebuilder.ForceRebuildLayoutImmediate(_collectTimeText.GetComponent<RectTransform>());
    }

    /// <summary>
    /// Unlike the other parameter handlers, this one has no _ignoreInput guard and writes Variables
    /// directly.
    /// </summary>
    public void OnReturnToCenterModeToggled(bool on)
    {
        Variables.ReturnToCenterMode = on;
    }

    public void OnLOSStepsToggled(bool on)
    {
        // Only changes made after Start has cleared the flag reach the updater.
        if (_ignoreInput) return;

        _variablesUpdater.LOSSteps = on;
    }

    /// <summary>
    /// The new hold duration raises the disappearance delay's minimum before it is stored; e.g.
    /// hold 1.5 gives a minimum of 2.1, and a delay of 2.0 is pushed up to 2.1.
    /// </summary>
    public void OnHoldDurationSliderValueChanged(float value)
    {
        if (_ignoreInput) return;

        // One of the conditions for the completion of LOS records is HoldDuration < (DisappearanceDelay - holdTimer). Therefore, DisappearanceDelay must always be at least greater than HoldDuration.
        SetSliderMinimum(_disappearanceDelaySlider, value + 0.6f);

        _variablesUpdater.HoldDuration = value;
    }

    public void OnDisappearanceDelaySliderValueChanged(float value)
    {
        if (_ignoreInput) return;
        _variablesUpdater.DisappearanceDelay = value;
    }

    public void OnObjectiveSizeSliderValueChanged(float value)
    {
        if (_ignoreInput) return;

        _variablesUpdater.ObjectiveSize = value;
    }

    public void OnObjectiveOrderDropdownValueChanged(int dropdownIndex)
    {
        if (_ignoreInput) return;

        // The dropdown index is cast straight to the enum, so the option order must match the
        // enum's declaration order.
        ObjectiveOrders newOrder = (ObjectiveOrders)dropdownIndex;

        // Update variable that uses newly selected objective order
        _variablesUpdater.ObjectiveOrder = newOrder;

        // Random unlocks LOS steps and restores the user's earlier choice. The other orders force
        // it on and lock it, saving the current value only while the toggle is still unlocked, so
        // a switch from one locked order to another keeps the real choice rather than the forced
        // true.
        if (newOrder == ObjectiveOrders.Random)
        {
            _losStepsToggle.GetComponent<UIEnabler>().Interactable = true;
            // Try fetching last value the toggle contained before being locked when Ordered or Reverse order mode was selected
            _losStepsToggle.isOn = Variables.LOSStepsToggleCache;
        }
        else
        {
            // Stock current value in backup variable for later restoration in random mode, unless it is already locked
            if (_losStepsToggle.GetComponent<UIEnabler>().Interactable)
                Variables.LOSStepsToggleCache = _losStepsToggle.isOn;
            // Locked before being forced on, so the cache above already holds the user's value.
            _losStepsToggle.GetComponent<UIEnabler>().Interactable = false;
            // Forcibly lock it on for ordered or reverse order modes
            _losStepsToggle.isOn = true;
        }
    }


    /// <summary>
    /// Always stores the flag. The MotionVR flexible mode is updated only when Variables.Menu is
    /// false.
    /// </summary>
    public void OnFlexibleSupportToggled(bool on)
    {
        Variables.FlexibleSupport = on;
        if (!Variables.Menu)
        {
            MotionVR_Manager.instance.FlexibleMode.isFlexibleModeEnable = on;
        }
    }

    /// <summary>
    /// A single direction enables that direction and its two neighbours, a diagonal enables just
    /// its two directions, and None enables all four. Each case also sets the matching dropdown
    /// index from 0 to 8. Any other flag combination, such as Front | Back, throws.
    /// </summary>
    public void OnPresetSelected(Directions direction)
    {
        switch (direction)
        {
            case Directions.None:
                ActivateOnlyThoseEffortSliders(Directions.Front | Directions.Right | Directions.Back | Directions.Left);
                _gpPresetsDropdown.value = 0;
                break;
            case Directions.Front:
                ActivateOnlyThoseEffortSliders(Directions.Front | Directions.Right | Directions.Left);
                _gpPresetsDropdown.value = 1;
                break;
            case Directions.Front | Directions.Right:
                ActivateOnlyThoseEffortSliders(Directions.Front | Directions.Right);
                _gpPresetsDropdown.value = 2;
                break;
            case Directions.Right:
                ActivateOnlyThoseEffortSliders(Directions.Front | Directions.Right | Directions.Back);
                _gpPresetsDropdown.value = 3;
                break;
            case Directions.Right | Directions.Back:
                ActivateOnlyThoseEffortSliders(Directions.Right | Directions.Back);
                _gpPresetsDropdown.value = 4;
                break;
            case Directions.Back:
                ActivateOnlyThoseEffortSliders(Directions.Right | Directions.Back | Directions.Left);
                _gpPresetsDropdown.value = 5;
                break;
            case Directions.Back | Directions.Left:
                ActivateOnlyThoseEffortSliders(Directions.Back | Directions.Left);
                _gpPresetsDropdown.value = 6;
                break;
            case Directions.Left:
                ActivateOnlyThoseEffortSliders(Directions.Front | Directions.Back | Directions.Left);
                _gpPresetsDropdown.value = 7;
                break;
            case Directions.Front | Directions.Left:
                ActivateOnlyThoseEffortSliders(Directions.Front | Directions.Left);
                _gpPresetsDropdown.value = 8;
                break;
            default:
                throw new NotImplementedException($"{direction} is not a handled case.");
        }

        // Set persistent value
        Variables.PresetIndex = _gpPresetsDropdown.value;
    }

    /// <summary>
    /// Tests each of the four flag bits separately, so every effort slider is turned on or off on
    /// each call.
    /// </summary>
    void ActivateOnlyThoseEffortSliders(Directions directions)
    {
        ToggleFrontEffortSlider((directions & Directions.Front) != 0);
        ToggleRightEffortSlider((directions & Directions.Right) != 0);
        ToggleBackEffortSlider((directions & Directions.Back) != 0);
        ToggleLeftEffortSlider((directions & Directions.Left) != 0);
    }

    /// <summary>
    /// Each wrapper pairs one effort slider with its own cache field in Variables, passed by ref so
    /// ToggleEffortSlider can set or clear it.
    /// </summary>
    void ToggleFrontEffortSlider(bool interactable)
    {
        ToggleEffortSlider(_frontEffortSlider, ref Variables.FrontEffortSliderCache, interactable);
    }

    void ToggleRightEffortSlider(bool interactable)
    {
        ToggleEffortSlider(_rightEffortSlider, ref Variables.RightEffortSliderCache, interactable);
    }

    void ToggleBackEffortSlider(bool interactable)
    {
        ToggleEffortSlider(_backEffortSlider, ref Variables.BackEffortSliderCache, interactable);
    }

    void ToggleLeftEffortSlider(bool interactable)
    {
        ToggleEffortSlider(_leftEffortSlider, ref Variables.LeftEffortSliderCache, interactable);
    }

    /// <summary>
    /// Disabling saves the slider's value in the cache and parks the slider at its minimum.
    /// Enabling restores the cached value, clamped to the current bounds, and clears the cache. A
    /// non-null cache therefore marks a slider that a preset has disabled, and
    /// UpdatePatientEffortSliderMax relies on this.
    /// </summary>
    void ToggleEffortSlider(SliderBlock slider, ref float? cache, bool interactable)
    {
        // Cache the UIEnabler component to avoid calling GetComponent multiple times
        UIEnabler sliderEnabler = slider.GetComponent<UIEnabler>();

        // If the current state of the slider matches the requested state, we don't need to do anything
        if (sliderEnabler.Interactable == interactable)
            return;

        // e.g. a slider at 40 is disabled, so the cache holds 40; if the capability later lowers
        // its maximum to 20, re-enabling sets it to 20.
        if (interactable)
        {
            sliderEnabler.Interactable = true;
            if (cache != null)
            {
                // Ensure the cached value is clamped within the slider's bounds
                slider.SetValue(Mathf.Clamp((float)cache, slider.GetMinValue(), slider.GetMaxValue())); // need clamp() since conversions and mathf functions lead to imprecisions.
                // Clear the cache after restoring its value
                cache = null;
            }
        }
        else
        {
            // Store the current value in the cache
            cache = slider.GetValue();
            // Set the slider value to its minimum as part of the disabling process
            slider.SetValue(slider.GetMinValue());
            // The value is moved to the minimum before the slider is locked.
            sliderEnabler.Interactable = false;
        }
    }

    /// <summary>
    /// PatientCapability is keyed by angle: right 0, front 90, left 180, back 270.
    /// </summary>
    public void OnRightSliderValueChanged(float value)
    {
        if (_ignoreInput) return;

        ChangePatientReachable(0, value);
    }

    public void OnFrontSliderValueChanged(float value)
    {
        if (_ignoreInput) return;

        ChangePatientReachable(90, value);
    }
    public void OnLeftSliderValueChanged(float value)

    {
        if (_ignoreInput) return;

        ChangePatientReachable(180, value);
    }
    public void OnBackSliderValueChanged(float value)
    {
        if (_ignoreInput) return;

        ChangePatientReachable(270, value);
    }

    /// <summary>
    /// Returns early on an unchanged value, so the effort maximum and the updater notification run
    /// only on a real change.
    /// </summary>
    void ChangePatientReachable(int degree, float newValue)
    {
        if (Variables.PatientCapability[degree] == newValue)
            return;

        Variables.PatientCapability[degree] = newValue;

        // The effort ceiling for a direction depends on its capability, so it must be recomputed
        // after each capability change.
        UpdatePatientEffortSliderMax(degree);

        _variablesUpdater?.PatientCapabilityChanged();
    }

    public void OnGlobalEffortSliderValueChanged(float value)
    {
        if (_ignoreInput) return;

        // e.g. a slider value of -50 gives a factor of 0.5.
        Variables.PatientGlobalEffort = (value + 100) / 100; // conversion to %: -100 => 0, and 100 => 2.

            // For scene ChooseGP last element
            if (SceneManager.GetActiveScene().buildIndex != 0)
            {
                // In any scene other than build index 0, each interactable effort slider takes the
                // global value, capped at its own maximum; e.g. global 60 with a front maximum of
                // 30 sets front to 30. Disabled sliders keep their parked value.
                foreach (var effortSlider in new[] { _rightEffortSlider, _backEffortSlider, _leftEffortSlider, _frontEffortSlider }.Where(slider => slider.GetComponent<UIEnabler>().Interactable))
                {
                    // Clamp to maxValue and clamp to allowed maxValue of effort interactable sliders
                    effortSlider.SetValue(Mathf.Min(effortSlider.GetMaxValue(), value));
                }
            }
    }

    /// <summary>
    /// Effort handlers pass the raw slider value, from -100 to 100, to ChangePatientEffort along
    /// with the direction's angle, and show it as a whole percent.
    /// </summary>
    public void OnFrontEffortSliderValueChanged(float value)
    {
        if (_ignoreInput) return;

        ChangePatientEffort(90, value);
        
        if (_frontEffortText)
        {
            _frontEffortText.text = $"{value:F0}%";
        }
    }

    public void OnRightEffortSliderValueChanged(float value)
    {
        if (_ignoreInput) return;

        ChangePatientEffort(0, value);
        
        if (_rightEffortText)
        {
            _rightEffortText.text = $"{value:F0}%";
        }
    }

    public void OnBackEffortSliderValueChanged(float value)
    {
        if (_ignoreInput) return;

        ChangePatientEffort(270, value);

        if (_backEffortText)
        {
            _backEffortText.text = $"{value:F0}%";
        }
    }

    public void OnLeftEffortSliderValueChanged(float value)
    {
        if (_ignoreInput) return;

        ChangePatientEffort(180, value);
        
        if (_leftEffortText)
        {
            _leftEffortText.text = $"{value:F0}%";
        }
    }

    void ChangePatientEffort(int degree, float newValue)
    {
        // Converts the slider value to a 0..2 factor; e.g. 50 gives 1.5 and -100 gives 0.
        newValue = (newValue + 100) / 100;

        if (Variables.PatientEffort[degree] == newValue)
            return;

        // Value per value, direction per direction to avoid gross imprecisions
        Variables.PatientEffort[degree] = newValue;

        // Notifies the updater only after a real change, since unchanged values return early
        // above.
        _variablesUpdater?.PatientEffortChanged();
    }

    /// <summary>
    /// The arrays are ordered right, front, left, back, so degree / 90 maps 0, 90, 180 and 270 to
    /// indexes 0..3. The cache array holds copies of the nullable values taken at call time.
    /// </summary>
    void UpdatePatientEffortSliderMax(int degree)
    {
        SliderBlock[] effortSliders = new[] { _rightEffortSlider, _frontEffortSlider, _leftEffortSlider, _backEffortSlider };
        float?[] effortSlidersCaches = new[] { Variables.RightEffortSliderCache, Variables.FrontEffortSliderCache, Variables.LeftEffortSliderCache, Variables.BackEffortSliderCache };

        var effortSlider = effortSliders[degree / 90];
        var effortSliderCache = effortSlidersCaches[degree / 90];
        // The maximum effort factor is clamped to 0..2, shifted by -1 and scaled to the slider
        // range; e.g. 1.35 gives 35, and 3.0 is clamped to give 100.
        var newMax = Mathf.RoundToInt((Mathf.Clamp(Variables.MaximumPossibleEffortAt(degree), 0, 2) - 1) * 100);

        // When no effort above the minimum is possible, the slider is reset to a maximum of 100
        // and a value of 0 and locked.
        if (newMax == effortSlider.GetMinValue())
        {
            effortSlider.SetMaxValue(100);
            effortSlider.SetValue(0);
            effortSlider.GetComponent<UIEnabler>().Interactable = false;
        }
        else
        {
            effortSlider.SetMaxValue(newMax);
            // Lowering the maximum pulls a value that is now too high down to it.
            if (effortSlider.GetValue() > newMax)
            {
                effortSlider.SetValue(newMax);
            }
            // A slider stays locked while a preset has its value cached, even after its maximum
            // changes.
            effortSlider.GetComponent<UIEnabler>().Interactable = effortSliderCache == null;
        }
    }

    public void Calibrate()
    {
        // Takes the main camera's local height, scales it by 100 and a fixed factor, and fills the
        // height field with the rounded result.
        float patientHeightCm = GameObject.FindGameObjectWithTag("MainCamera").transform.localPosition.y * 100 * 1.0660874f;
        _patientHeightField.text = Mathf.Round(patientHeightCm).ToString();
    }

    public void OnPatientHeightChanged(string valueStr)
    {
        // On a failed parse, TryParse sets PatientHeight to 0.
        int.TryParse(valueStr, out Variables.PatientHeight);
    }

    public void OnPatientHeightCorrectnessChanged(bool correctness)
    {
        // The start button follows the correctness flag the caller passes in.
        _startButton.interactable = correctness;
    }

    /// <summary>
    /// The current value is read before the bound changes, so a value below the new minimum is
    /// raised to it; e.g. value 2.0 with minimum 2.1 becomes 2.1.
    /// </summary>
    static void SetSliderMinimum(SliderBlock slider, float minimum)
    {
        float value = slider.GetValue();
        slider.SetMinValue(minimum);

        if (value < minimum)
        {
            slider.SetValue(minimum);
        }
    }

    /// <summary>
    /// Mirrors SetSliderMinimum: a value above the new maximum is lowered to it.
    /// </summary>
    static void SetSliderMaximum(SliderBlock slider, float maximum)
    {
        float value = slider.GetValue();
        slider.SetMaxValue(maximum);

        if (value > maximum)
        {
            slider.SetValue(maximum);
        }
    }
}
