/*
 * Runs a multi-option switch whose int value sets the enableSecondScreenDisplay setting, true only
 * for value 1, and slides a cursor to the chosen slot. Update rewrites that setting every frame
 * and snaps the cursor outside play mode. In play mode it animates the cursor when _value differs
 * from the last settled value.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

[ExecuteAlways]
public class SwitchBox : MonoBehaviour
{
    [System.Serializable]
    public class UnityEventInt : UnityEvent<int> { }

    [SerializeField]
    private int _value;
    public int value
    {
        get => _value;
        set
        {
            if (_value != value)
            {
                _value = value;
                Settings.SetBool("enableSecondScreenDisplay", value == 1, save: true);
                OnValueChanged.Invoke(value);
            }
        }
    }

    public RectTransform cursor;
    public int optionCount = 2;
    public SwitchBox.UnityEventInt OnValueChanged;

    private int previousValue;
    private float delta;
    public UnityEngine.UI.Toggle gpv2ScreenMode;

    void Start()
    {
        //If the game is on play OR on editors
        SetValueFeedbackEditor();

        //Force second screen display to false
        Settings.SetBool("enableSecondScreenDisplay", false, false);
        // Fires OnValueChanged only if the serialized value was non-zero, because the setter
        // ignores unchanged values.
        value = 0;
    }

    private void Update()
    {
        //Force second screen display if gamepad v2 mode is on
        if (gpv2ScreenMode.isOn)
        {
            // While the toggle is on, option 1 is reimposed every frame.
            value = 1;
        }

        Settings.SetBool("enableSecondScreenDisplay", value == 1, save: false);

        if (!Application.isPlaying)
        {
            SetValueFeedbackEditor();
            return;
        }

        // A new change stops any running slide and starts another from the current delta.
        if (previousValue != _value)
        {
            StopAllCoroutines();
            StartCoroutine(MoveFeedBack(_value));
        }
    }

    public void ToggleValue()
    {
        value = (value + 1) % optionCount;
    }

    IEnumerator MoveFeedBack(int value)
    {
        // Turns the index into a 0..1 fraction: with 3 options, index 2 gives 2/2 = 1.
        yield return MoveFeedBack(optionCount <= 0 ? 0 : (float)value / (optionCount - 1));
    }

    IEnumerator MoveFeedBack(float toDelta)
    {
        float startDelta = delta;
        // A full 0-to-1 slide takes 0.1 s; a zero distance settles at once.
        float duration = 0.1f * Mathf.Abs(toDelta - startDelta);
        float time = 0;
        if (duration == 0)
        {
            previousValue = _value;
            yield break;
        }
        while (time <= duration)
        {
            delta = Mathf.Lerp(startDelta, toDelta, time / duration);
            SetValueFeedback(delta);

            yield return new WaitForEndOfFrame();
            time += Time.deltaTime;
        }
        delta = toDelta;
        SetValueFeedback(delta);
        previousValue = _value;
    }

    private void SetValueFeedbackEditor()
    {
        delta = optionCount <= 0 ? 0 : (float)_value / (optionCount - 1);
        SetValueFeedback(delta);
        previousValue = _value;
    }

    void SetValueFeedback(float deltaPosition)
    {
        // Keeps the one-slot-wide cursor inside the bar: with 2 options, delta 1 gives anchors 0.5
        // to 1.
        float normalizedPos = deltaPosition * ((float)(optionCount - 1) / optionCount);
        cursor.anchorMin = new Vector2(normalizedPos, 0);
        cursor.anchorMax = new Vector2(normalizedPos + 1 / (float)optionCount, 1);
        cursor.anchoredPosition = Vector2.zero;
        cursor.sizeDelta = Vector2.zero;
    }
}
