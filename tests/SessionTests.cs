/*
 * Loads the scene and checks pausing through the shared Variables.GamePaused flag, driven by the
 * space key, the gamepad menu button and the panel's start and pause buttons. It also checks the
 * gamepad listener's axis-to-button mapping. The session starts paused, and GameManager's elapsed
 * time is expected to grow only while unpaused.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Start and pause the session.</summary>
public class SessionTests : GameTest
{
    [Fact]
    public void SpaceStartsAndPausesAndOnlyUnpausedTimeCounts()
    {
        StartScene();
        var gameManager = Find<GameManager>();
        Assert.True(Variables.GamePaused);

        Press("space");
        Assert.False(Variables.GamePaused);
        Assert.Equal(1, Time.timeScale);
        Run(1);
        Press("space");
        Assert.True(Variables.GamePaused);
        // One second runs unpaused and one paused, so an elapsed time between 1 and 1.1 s shows
        // the paused second was not counted.
        Run(1);

        Assert.InRange(gameManager._elapsedTime, 1f, 1.1f);
    }

    [Fact]
    public void GamepadMenuButtonAndPanelButtonsStartAndPause()
    {
        StartScene();
        Press("joystick button 7");
        Assert.False(Variables.GamePaused);

        // The panel buttons are read from InputCallbacks' private fields and invoked directly,
        // bypassing pointer input.
        Field<Button>(Find<InputCallbacks>(), "_pauseButton").onClick.Invoke();
        Assert.True(Variables.GamePaused);
        Field<Button>(Find<InputCallbacks>(), "_startButton").onClick.Invoke();
        Assert.False(Variables.GamePaused);
    }

    [Fact]
    public void GamepadAxisMappedAsButtonFiresOnceWhenCrossingItsMinimum()
    {
        StartScene();
        var listener = Find<XboxOneGamepadListener>();
        var mapping = new XboxOneGamepadListener.AxisMappingAsButton
        {
            ButtonActivation = XboxOneGamepadListener.ButtonActivation.KeyDown,
            AxisMapping = new XboxOneGamepadListener.AxisMapping { Axis = XboxOneGamepadListener.Axis.TriggerRight, Minimum = 0.5f, AxisActivation = XboxOneGamepadListener.AxisActivation.PositiveTrigger, Event = new UnityEventFloat() },
        };
        int fired = 0;
        mapping.AxisMapping.Event.AddListener(value => fired++);
        listener.AxisMappingAsButtons.Add(mapping);

        // The trigger goes 0.8, 0.2, 0.9 against a minimum of 0.5: the two rises above the minimum
        // give two firings, and the dip to 0.2 fires nothing.
        EngineHost.SetAxis("XOGL_TriggerRight", 0.8f);
        Run(0.1f);
        EngineHost.SetAxis("XOGL_TriggerRight", 0.2f);
        Run(0.1f);
        EngineHost.SetAxis("XOGL_TriggerRight", 0.9f);
        Run(0.1f);

        Assert.Equal(2, fired);
    }
}
