/*
 * Polls a gamepad each frame through Unity's legacy Input API and turns button states and axis
 * values into configured UnityEvents. Enum buttons and axes are turned into input names by two
 * dictionaries, and the axis names are looked up in the project's input settings. Button mappings
 * work like keyboard mappings; axis mappings fire every frame the value passes a threshold;
 * axis-as-button mappings remember whether the axis was past its threshold last frame so they can
 * fire on press or release edges. Start seeds that remembered state before the first Update.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Library providing constants and callbacks preset for XBO360 controller gamepads.
/// </summary>
public class XboxOneGamepadListener : MonoBehaviour
{
    public enum ButtonActivation
    {
        Key,
        KeyDown,
        KeyUp
    }
    
    /// <summary>
    /// How an axis value is compared with the mapping's Minimum: Any uses the absolute value,
    /// PositiveTrigger needs value &gt;= Minimum and NegativeTrigger needs value &lt;= -Minimum.
    /// </summary>
    public enum AxisActivation
    {
        Any,
        PositiveTrigger,
        NegativeTrigger
    }

    public enum Button
    {
        A,
        B,
        X,
        Y,
        BumperLeft,
        BumperRight,
        View,
        Menu,
        StickLeft,
        StickRight,
    }
    
    public enum Axis
    {
        StickLeftHorizontal,
        StickLeftVertical,
        StickRightHorizontal,
        StickRightVertical,
        ArrowHorizontal,
        ArrowVertical,
        TriggerLeft,
        TriggerRight
    }
    
    [System.Serializable]
    public class ButtonMapping
    {
        public Button Button;
        public ButtonActivation ButtonActivation = ButtonActivation.KeyDown;
        public UnityEvent Event;
    }

    public List<ButtonMapping> ButtonMappings = new List<ButtonMapping>();

    [System.Serializable]
    public class UnityEventAxis : UnityEvent<Vector2>{}
    
    [System.Serializable]
    public class AxisMapping
    {
        public Axis Axis;
        /// <summary>
        /// Threshold given as a positive magnitude; NegativeTrigger negates it, so Minimum 0.5 with
        /// NegativeTrigger fires at -0.5 or below.
        /// </summary>
        public float Minimum;
        public AxisActivation AxisActivation;
        public UnityEventFloat Event;
    }

    public List<AxisMapping> AxisMappings = new List<AxisMapping>();
    
    /// <summary>
    /// Reuses an AxisMapping's axis, threshold and event, but fires it while held or on edges as
    /// chosen by ButtonActivation.
    /// </summary>
    [System.Serializable]
    public class AxisMappingAsButton
    {
        public AxisMapping AxisMapping;
        public ButtonActivation ButtonActivation;
        /// <summary>
        /// Whether the axis passed its threshold on the previous frame; runtime state kept out of
        /// serialization.
        /// </summary>
        [System.NonSerialized] public bool IsDown = false;
        [System.NonSerialized] public bool CanBeTriggered = true;
    }
    
    public List<AxisMappingAsButton> AxisMappingAsButtons = new List<AxisMappingAsButton>();
    
    /// <summary>
    /// Read with the indexer in Update, so each Button value used in a mapping needs an entry here.
    /// </summary>
    private Dictionary<Button, string> _buttonTranslation = new Dictionary<Button, string>
    {
        {Button.A, "joystick button 0"},
        {Button.B, "joystick button 1"},
        {Button.X, "joystick button 2"},
        {Button.Y, "joystick button 3"},
        {Button.BumperLeft, "joystick button 4"},
        {Button.BumperRight, "joystick button 5"},
        {Button.View, "joystick button 6"},
        {Button.Menu, "joystick button 7"},
        {Button.StickLeft, "joystick button 8"},
        {Button.StickRight, "joystick button 9"}
    };

    /// <summary>
    /// Names passed to Input.GetAxis; each must be defined as an input axis in the project
    /// settings.
    /// </summary>
    private Dictionary<Axis, string> _axisTranslation = new Dictionary<Axis, string>
    {
        {Axis.StickLeftHorizontal,"XOGL_StickLeftHorizontal"},
        {Axis.StickLeftVertical,"XOGL_StickLeftVertical"},
        {Axis.StickRightHorizontal,"XOGL_StickRightHorizontal"},
        {Axis.StickRightVertical,"XOGL_StickRightVertical"},
        {Axis.ArrowHorizontal,"XOGL_ArrowHorizontal"},
        {Axis.ArrowVertical,"XOGL_ArrowVertical"},
        {Axis.TriggerLeft,"XOGL_TriggerLeft"},
        {Axis.TriggerRight,"XOGL_TriggerRight"}
    };

    /// <summary>
    /// Seeds IsDown from the current axis values, so an axis already past its threshold at startup
    /// does not produce a KeyDown on the first Update.
    /// </summary>
    private void Start()
    {
        foreach (var axisMapping in AxisMappingAsButtons)
        {
            float value = Input.GetAxis(_axisTranslation[axisMapping.AxisMapping.Axis]);
            
            bool active = false;

            switch (axisMapping.AxisMapping.AxisActivation)
            {
                case AxisActivation.NegativeTrigger:
                    active = value <= -axisMapping.AxisMapping.Minimum;
                    break;
                case AxisActivation.PositiveTrigger:
                    active = value >= axisMapping.AxisMapping.Minimum;
                    break;
                case AxisActivation.Any:
                    active = Mathf.Abs(value) >= axisMapping.AxisMapping.Minimum;
                    break;
            }

            axisMapping.IsDown = active;
        }
    }

    private void Update()
    {
        foreach (var mapping in ButtonMappings)
        {
            var correspondingInputString = _buttonTranslation[mapping.Button];
            bool active = false;

            switch (mapping.ButtonActivation)
            {
                case ButtonActivation.Key:
                    active = Input.GetKey(correspondingInputString);
                    break;
                case ButtonActivation.KeyDown:
                    active = Input.GetKeyDown(correspondingInputString);
                    break;
                case ButtonActivation.KeyUp:
                    active = Input.GetKeyUp(correspondingInputString);
                    break;
            }

            if (active)
            {
                mapping.Event.Invoke();
            }
        }

        // Continuous axes: the event receives the raw value on every frame the threshold test
        // passes, not only when it changes.
        foreach (var mapping in AxisMappings)
        {
            float value = Input.GetAxis(_axisTranslation[mapping.Axis]);
            
            bool active = false;

            switch (mapping.AxisActivation)
            {
                case AxisActivation.NegativeTrigger:
                    active = value <= -mapping.Minimum;
                    break;
                case AxisActivation.PositiveTrigger:
                    active = value >= mapping.Minimum;
                    break;
                case AxisActivation.Any:
                    active = Mathf.Abs(value) >= mapping.Minimum;
                    break;
            }

            if (active)
            {
                mapping.Event.Invoke(value);
            }
        }

        // Edge detection, e.g. threshold 0.5 with KeyDown: frame 1 value 0.9 and IsDown false
        // fires; frame 2 still 0.9 sees IsDown true and stays silent; a KeyUp mapping fires on the
        // first frame back below 0.5.
        foreach (var mapping in AxisMappingAsButtons)
        {
            float value = Input.GetAxis(_axisTranslation[mapping.AxisMapping.Axis]);
            
            bool wereAxisTriggered = false;

            switch (mapping.AxisMapping.AxisActivation)
            {
                case AxisActivation.NegativeTrigger:
                    wereAxisTriggered = value <= -mapping.AxisMapping.Minimum;
                    break;
                case AxisActivation.PositiveTrigger:
                    wereAxisTriggered = value >= mapping.AxisMapping.Minimum;
                    break;
                case AxisActivation.Any:
                    wereAxisTriggered = Mathf.Abs(value) >= mapping.AxisMapping.Minimum;
                    break;
            }

            bool active = false;
            switch (mapping.ButtonActivation)
            {
                case ButtonActivation.Key:
                    active = wereAxisTriggered;
                    break;
                case ButtonActivation.KeyDown:
                    active = wereAxisTriggered && !mapping.IsDown;
                    break;
                case ButtonActivation.KeyUp:
                    active = !wereAxisTriggered && mapping.IsDown;
                    break;
            }

            // Stored on every frame whatever the activation, so each press or release edge is seen
            // only once.
            mapping.IsDown = wereAxisTriggered;
            
            if (active)
            {
                // The event gets the current axis value, which on KeyUp is the value that has
                // dropped below the threshold.
                mapping.AxisMapping.Event.Invoke(value);
            }
        }
    }
}
