/*
 * Keeps four directional effort controls in step with Variables.PatientEffort, which is indexed by
 * degree: 0 right, 90 front, 180 left, 270 back. Stored effort lies in [0, 2], the handles work in
 * [-1, 1], and the labels and input fields show whole percentages in [-100, +100]. Handle
 * callbacks refresh the label and input field, and once Start has finished they also write the
 * effort back and notify the variables updater. Input-field callbacks only move a handle.
 * UpdateRange shrinks each handle's area and caps its reach from the patient's capability and
 * maximum possible effort.
 */
using UnityEngine;
using UnityEngine.UI;

public class EffortSetter : MonoBehaviour
{
    [Header("Mandatory attributes")]
    [SerializeField]
    [Tooltip("The variables updater")]
    private VariablesUpdater _variablesUpdater;
    [SerializeField]
    [Tooltip("The text displaying the effort in the front direction.")]
    private Text _effortTextFront;
    [SerializeField]
    [Tooltip("The text displaying the effort in the right direction.")]
    private Text _effortTextRight;
    [SerializeField]
    [Tooltip("The text displaying the effort in the back direction.")]
    private Text _effortTextBack;
    [SerializeField]
    [Tooltip("The text displaying the effort in the left direction.")]
    private Text _effortTextLeft;
    [SerializeField]
    [Tooltip("The handle managing the effort in the front direction.")]
    private UIHandle _handleFront;
    [SerializeField]
    [Tooltip("The handle managing the effort in the right direction.")]
    private UIHandle _handleRight;
    [SerializeField]
    [Tooltip("The handle managing the effort in the back direction.")]
    private UIHandle _handleBack;
    [SerializeField]
    [Tooltip("The handle managing the effort in the left direction.")]
    private UIHandle _handleLeft;
    [SerializeField]
    [Tooltip("The input field keeping the effort value in the front direction.")]
    private InputField _inputFieldFront;
    [SerializeField]
    [Tooltip("The input field keeping the effort value in the right direction.")]
    private InputField _inputFieldRight;
    [SerializeField]
    [Tooltip("The input field keeping the effort value in the back direction.")]
    private InputField _inputFieldBack;
    [SerializeField]
    [Tooltip("The input field keeping the effort value in the left direction.")]
    private InputField _inputFieldLeft;

    [Header("Optional attributes")]
    [SerializeField]
    [Tooltip("Warning for no possible session.")]
    private GameObject _warning;

    /// <summary>
    /// Stays false while Start fills the labels, so that pass writes no effort back and leaves the
    /// warning alone.
    /// </summary>
    private bool _initialized = false;

    /// <summary>
    /// Example: a stored effort of 1.25 at 90 shows in the input field as round(125 - 100) = 25.
    /// The field is read from PatientEffort after ValueChanged, so it shows the stored value.
    /// Before initialization that stored value can differ from the handle's.
    /// </summary>
    public void OnFrontHandleValueChanged(float value)
    {
        ValueChanged(90, _effortTextFront, value);
        _inputFieldFront.text = $"{Mathf.RoundToInt(Variables.PatientEffort[90] * 100 - 100)}";
    }

    public void OnRightHandleValueChanged(float value)
    {
        ValueChanged(0, _effortTextRight, value);
        _inputFieldRight.text = $"{Mathf.RoundToInt(Variables.PatientEffort[0] * 100 - 100)}";
    }

    public void OnBackHandleValueChanged(float value)
    {
        ValueChanged(270, _effortTextBack, value);
        _inputFieldBack.text = $"{Mathf.RoundToInt(Variables.PatientEffort[270] * 100 - 100)}";
    }

    public void OnLeftHandleValueChanged(float value)
    {
        ValueChanged(180, _effortTextLeft, value);
        _inputFieldLeft.text = $"{Mathf.RoundToInt(Variables.PatientEffort[180] * 100 - 100)}";
    }

    /// <summary>
    /// The input text is a whole percentage, so "-40" gives the handle (-40 + 100) / 100 - 1 =
    /// -0.6. Front and back drive the Y axis, and left and right drive the X axis. Text that is not
    /// an integer makes int.Parse throw.
    /// </summary>
    public void OnGPFrontEffortValueChanged(string value)
    {
        _handleFront.ValueY = GPEffortStringToValue02(value) - 1f;
    }

    public void OnGPRightEffortValueChanged(string value)
    {
        _handleRight.ValueX = GPEffortStringToValue02(value) - 1f;
    }

    public void OnGPBackEffortValueChanged(string value)
    {
        _handleBack.ValueY = GPEffortStringToValue02(value) - 1f;
    }

    public void OnGPLeftEffortValueChanged(string value)
    {
        _handleLeft.ValueX = GPEffortStringToValue02(value) - 1f;
    }

    private float GPEffortStringToValue02(string value)
    {
        // Range from [-100, +100] to [0, 2]
        return (int.Parse(value) + 100f) / 100f;
    }

    /// <summary>
    /// Example: a value of 0.254 rounds to 25, so the label reads "+25%". Zero and negative values
    /// get no plus sign, so -0.3 reads "-30%". The stored effort is value + 1 without rounding,
    /// here 1.254.
    /// </summary>
    private void ValueChanged(int degree, Text effortText, float value)
    {
        // Range from [-1, 1] to [-100, +100]
        int percentage = Mathf.RoundToInt(value * 100);
        effortText.text = $"{(percentage > 0 ? "+" : "")}{percentage}%";

        if (!_initialized)
        {
            return;
        }

        // Range from [-1, 1] to [0, 2]
        float effortValue = value + 1;
        ChangePatientEffort(degree, effortValue);

        CheckUsability();
    }

    private void CheckUsability()
    {
        // _warning sits under the optional attributes, so a scene may leave it out.
        if (_warning) _warning.SetActive(!Variables.GetUsability());
    }

    /// <summary>
    /// Handles are placed from the stored effort, then the labels are filled through ValueChanged
    /// while _initialized is still false. Because of that order, this pass changes no stored effort
    /// and sends no update.
    /// </summary>
    private void Start()
    {
        _handleFront.ValueY = Variables.PatientEffort[90] - 1f;
        _handleRight.ValueX = Variables.PatientEffort[0] - 1f;
        _handleBack.ValueY = Variables.PatientEffort[270] - 1f;
        _handleLeft.ValueX = Variables.PatientEffort[180] - 1f;

        ValueChanged(90, _effortTextFront, Variables.PatientEffort[90] - 1f);
        ValueChanged(0, _effortTextRight, Variables.PatientEffort[0] - 1f);
        ValueChanged(270, _effortTextBack, Variables.PatientEffort[270] - 1f);
        ValueChanged(180, _effortTextLeft, Variables.PatientEffort[180] - 1f);

        _initialized = true;
    }

    /// <summary>
    /// Equal values return early, so the updater is told only about real changes. A null updater
    /// still leaves the new value stored.
    /// </summary>
    private void ChangePatientEffort(int degree, float progress)
    {
        if (Variables.PatientEffort[degree] == progress)
        {
            return;
        }

        Variables.PatientEffort[degree] = progress;
        _variablesUpdater?.PatientEffortChanged();
    }

    private static float MaxAngleEffort(int degree)
    {
        return Mathf.Min(Variables.PatientCapability[degree] * 2, 8);
    }

    public void UpdateRange(int degree)
    {
        // Capability is doubled and capped at 8, then divided by 8. Example: capability 2 gives
        // min(4, 8) / 8 = 0.5. The right handle's area then gets anchorMax.x = 0.5 + 0.25 = 0.75,
        // half-way from the centre to the edge.
        float degreeAmplitudeScale = MaxAngleEffort(degree) / 8;
        // The maximum possible effort is clamped to [0, 2] and shifted into handle units, so 1.6
        // becomes a limit of 0.6, that is +60%.
        float patientMaxEffort = Mathf.Clamp(Variables.MaximumPossibleEffortAt(degree), 0, 2) - 1;
        switch (degree)
        {
            case 0:
                _handleRight.Area.anchorMax = new Vector2(0.5f + 0.5f * degreeAmplitudeScale, _handleRight.Area.anchorMax.y);
                _handleRight.TopRightX = patientMaxEffort;
                break;
            case 90:
                _handleFront.Area.anchorMax = new Vector2(_handleFront.Area.anchorMax.x, 0.5f + 0.5f * degreeAmplitudeScale);
                _handleFront.TopRightY = patientMaxEffort;
                break;
            // Left and back extend toward the lower anchors, so they move anchorMin and set the
            // bottom-left limit. With a scale of 0.5, anchorMin becomes 0.25.
            case 180:
                _handleLeft.Area.anchorMin = new Vector2(0.5f * (1 - degreeAmplitudeScale), _handleLeft.Area.anchorMin.y);
                _handleLeft.BottomLeftX = patientMaxEffort;
                break;
            case 270:
                _handleBack.Area.anchorMin = new Vector2(_handleBack.Area.anchorMin.x, 0.5f * (1 - degreeAmplitudeScale));
                _handleBack.BottomLeftY = patientMaxEffort;
                break;
            default:
                throw new System.NotImplementedException($"An unacceptable value ({degree}) has been passed to degree in EffortSetter::SetMaximumEffort.");
        }
    }
}
