/*
 * Drives the practitioner's panel (GUIBehaviour) through its own widgets, read from its private
 * fields by name. Each change is checked where it lands: in the static Variables, in other
 * widgets, in the spawner's reach lines and in the platform manager. Most facts start from
 * StartScene. The EffortSetter fact instead builds that component by hand during the load of scene
 * 0. The second-screen fact rebuilds the scene to see a saved setting applied. Field names passed
 * as strings must match the private fields exactly, so renaming one breaks these tests when they
 * run, not when they compile.
 */
using System.Linq;
using SolviraDevelopment.Parameters;
using SolviraDevelopment.PlatformPackage.MotionVR;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

/// <summary>The practitioner's panel, the display and the level's initialisation.</summary>
public class PanelTests : GameTest
{
    /// <summary>
    /// Looked up again on each access, so after a rebuild it reaches the new scene's panel.
    /// </summary>
    static GUIBehaviour Gui => Find<GUIBehaviour>();
    static T Widget<T>(string field) => Field<T>(Gui, field);

    [Fact]
    public void SessionSettingsFollowTheirRules()
    {
        StartScene();
        // The disappearance minimum follows the hold duration. Once the hold is 3 the minimum
        // reads 3.6, and the value 2 set just before is lifted to 3.6, in the slider and in
        // Variables alike.
        var disappearance = Widget<SliderBlock>("_disappearanceDelaySlider");
        Assert.Equal(1.6f, disappearance.GetMinValue(), 4);
        Assert.Equal(10, disappearance.GetValue());
        disappearance.SetValue(2);
        Widget<SliderBlock>("_holdDurationSlider").SetValue(3);
        Assert.Equal(3, Variables.HoldDuration);
        Assert.Equal(3.6f, disappearance.GetMinValue(), 4);
        Assert.Equal(3.6f, Variables.DisappearanceDelay, 4);

        // Ordered objectives force LOS steps on and lock the toggle, even though it was switched
        // off. Choosing Random unlocks it and brings back the off value.
        var losSteps = Widget<Toggle>("_losStepsToggle");
        losSteps.isOn = false;
        // Going through Clockwise first makes the AntiClockwise assignment a real change, so its
        // value event fires.
        Widget<Dropdown>("_objectiveOrderDropdown").value = (int)ObjectiveOrders.Clockwise;
        Widget<Dropdown>("_objectiveOrderDropdown").value = (int)ObjectiveOrders.AntiClockwise;
        Assert.Equal(ObjectiveOrders.AntiClockwise, Variables.ObjectiveOrder);
        Assert.True(Variables.LOSSteps);
        Assert.False(losSteps.interactable);
        Widget<Dropdown>("_objectiveOrderDropdown").value = (int)ObjectiveOrders.Random;
        Assert.True(losSteps.interactable);
        Assert.False(Variables.LOSSteps);

        // The flexible-support toggle is forwarded straight to the MotionVR manager.
        Widget<Toggle>("_flexibleSupport").isOn = true;
        Assert.True(MotionVR_Manager.instance.FlexibleMode.isFlexibleModeEnable);
    }

    [Fact]
    public void PatientHeightEnablesTheStartButtonAndCalibrateMeasuresIt()
    {
        StartScene();
        // A valid height enables Start, stores the value and shows the normal colour. "abc"
        // disables Start and shows the error colour.
        var field = Widget<InputField>("_patientHeightField");
        var start = Widget<Button>("_startButton");
        field.text = "175";
        Assert.True(start.interactable);
        Assert.Equal(175, Variables.PatientHeight);
        Assert.Equal(UIConstants.InputField.Color.Normal, field.targetGraphic.color);
        field.text = "abc";
        Assert.False(start.interactable);
        Assert.Equal(UIConstants.InputField.Color.Erroneous, field.targetGraphic.color);
        // The field goes back to a valid 175 first, so the rejection of 300 is seen coming from a
        // valid state.
        field.text = "175";
        field.text = "300";
        Assert.False(start.interactable);

        // Calibrate overwrites the field with the measured height, 171 here.
        Gui.Calibrate();
        Assert.Equal("171", field.text);
    }

    [Fact]
    public void SessionDurationQuitsOnceThatMuchUnpausedTimeIsPlayed()
    {
        // Only unpaused time counts toward the duration of 2. The fact plays 1, pauses for 2, then
        // plays 1.1, for a total of 2.1. Counting the paused 2 would have crossed the limit before
        // the last resume.
        StartScene();
        Gui.sessionDurationSlider.value = 2;
        Press("space");
        Run(1);
        Press("space");
        Run(2);
        Assert.False(EngineHost.QuitRequested);
        Press("space");
        Run(1.1f);
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void CapabilitySetsTheEffortMaximumAndTheSpawnerLines()
    {
        StartScene();
        var front = Widget<SliderBlock>("_frontSlider");
        var frontEffort = Widget<SliderBlock>("_frontEffortSlider");
        // Front capability is stored at 90°. For capability 6 the effort maximum becomes 33, the
        // same 33 the EffortSetter fact shows.
        front.SetValue(6);
        Assert.Equal(6, Variables.PatientCapability[90]);
        Assert.Equal(33, frontEffort.GetMaxValue());
        // Point 90 of the reach line is the 90° direction, expected at y = 6 / 8 * 3 = 2.25.
        var lines = Field<LineRenderer>(Find<Spawner>(), "_maxReachableLines");
        AssertNear(new Vector3(0, 6f / 8 * 3, 0), lines.GetPosition(90));
        AssertEffortsAreWhatTheSlidersShow();

        // Zero capability zeroes the effort slider, disables it and pulls the reach point back to
        // the origin.
        front.SetValue(0);
        Assert.Equal(0, frontEffort.GetValue());
        Assert.False(frontEffort.GetComponent<UIEnabler>().Interactable);
        AssertNear(Vector3.zero, lines.GetPosition(90));
        var left = Widget<SliderBlock>("_leftSlider");
        // Passing the left slider through 0 clears its effort. Back at 6, the effort is 1, which
        // is a slider value of 0%.
        left.SetValue(0);
        left.SetValue(6);
        Assert.Equal(1, Variables.PatientEffort[180]);
        AssertEffortsAreWhatTheSlidersShow();

        // A scene without the front slider still gives each other slider its own direction.
        ResetVariables();
        Variables.PatientCapability[180] = 6;
        SceneBuilder.Build();
        EngineHost.SetField(Gui, "_frontSlider", null);
        Run(0.1f);
        Assert.Equal(6, Widget<SliderBlock>("_leftSlider").GetValue());
        Assert.Equal(6, Variables.PatientCapability[180]);
    }

    static void AssertEffortsAreWhatTheSlidersShow()
    {
        // Front, right, back and left map to 90°, 0°, 270° and 180°. A slider percentage p is
        // expected as an effort of (p + 100) / 100, so −100 gives 0.
        foreach (var (direction, degree) in new[] { ("front", 90), ("right", 0), ("back", 270), ("left", 180) })
            Assert.Equal((Widget<SliderBlock>($"_{direction}EffortSlider").GetValue() + 100) / 100, Variables.PatientEffort[degree], 4);
    }

    [Fact]
    public void EffortSlidersGlobalEffortAndPresets()
    {
        StartScene();
        // Front capability is raised first so that the effort slider has a range to move in.
        Widget<SliderBlock>("_frontSlider").SetValue(4);
        var front = Widget<SliderBlock>("_frontEffortSlider");
        var back = Widget<SliderBlock>("_backEffortSlider");
        // 20% gives an effort of 1.2. A positive offset shows only the right fill, whose end is
        // then at 0.6.
        front.SetValue(20);
        Assert.Equal(1.2f, Variables.PatientEffort[90], 4);
        Assert.Equal("20%", Widget<Text>("_frontEffortText").text);
        var fills = (OffsetSliderBlock)front;
        Assert.True(fills.rightFill.gameObject.activeSelf);
        Assert.False(fills.leftFill.gameObject.activeSelf);
        Assert.Equal(0.6f, fills.rightFill.anchorMax.x, 4);

        // Preset 1 forces the back effort to −100 and locks it, while the −30 set just before is
        // remembered.
        back.SetValue(-30);
        var presets = Widget<System.Collections.Generic.List<Toggle>>("_presetsToggle");
        presets[1].isOn = true;
        Assert.Equal(-100, back.GetValue());
        Assert.False(back.GetComponent<UIEnabler>().Interactable);
        Assert.Equal(1, Variables.PresetIndex);

        // A global effort of 50 gives 1.5 and carries the front slider to 50. The locked back
        // slider stays at −100.
        Widget<SliderBlock>("_globalEffortSlider").SetValue(50);
        Assert.Equal(1.5f, Variables.PatientGlobalEffort, 4);
        Assert.Equal(50, front.GetValue());
        Assert.Equal(-100, back.GetValue());

        Assert.False(presets[0].isOn);
        // Switching back to preset 0 restores the earlier −30 and unlocks the slider.
        presets[0].isOn = true;
        Assert.Equal(-30, back.GetValue());
        Assert.True(back.GetComponent<UIEnabler>().Interactable);
    }

    /// <summary>
    /// Places EffortSetter as the menu scene ("ChooseGP", build index 0) does: a handle in its area
    /// per direction, the left and back ones with reversed bounds, a field and a text each.
    /// </summary>
    static EffortSetter PlaceEffortSetter(VariablesUpdater updater)
    {
        var setter = new GameObject("Effort Setter", typeof(RectTransform)).AddComponent<EffortSetter>();
        // The warning starts inactive so the fact can see it being switched on.
        var warning = new GameObject("No Possible Session Warning");
        warning.SetActive(false);
        EngineHost.SetField(setter, "_variablesUpdater", updater);
        EngineHost.SetField(setter, "_warning", warning);
        // Any capability change refreshes the range of all four directions. Each listener ignores
        // the capability argument and uses the degree it captured.
        foreach (int degree in new[] { 0, 90, 180, 270 }) updater.OnPatientCapabilityChanged.AddListener(capability => setter.UpdateRange(degree));
        foreach (var direction in new[] { "Front", "Right", "Back", "Left" })
        {
            var area = new GameObject(direction + " Area", typeof(RectTransform));
            ((RectTransform)area.transform).sizeDelta = new Vector2(200, 200);
            var handle = new GameObject(direction + " Handle", typeof(RectTransform)).AddComponent<UIHandle>();
            handle.transform.SetParent(area.transform, false);
            // Back and Left swap their corners, so the handle moves the opposite way for a rising
            // value.
            bool reversed = direction == "Back" || direction == "Left";
            EngineHost.SetField(handle, "_area", area.transform);
            EngineHost.SetField(handle, "_bottomLeft", reversed ? Vector2.one : -Vector2.one);
            EngineHost.SetField(handle, "_topRight", reversed ? -Vector2.one : Vector2.one);
            (direction == "Front" || direction == "Back" ? handle.ValueYChanged : handle.ValueXChanged).AddListener(
                (UnityAction<float>)System.Delegate.CreateDelegate(typeof(UnityAction<float>), setter, $"On{direction}HandleValueChanged"));
            // CreateDelegate binds the handlers by name; a misspelt name throws here rather than
            // failing silently.
            var field = new GameObject(direction + " Effort Field", typeof(RectTransform)).AddComponent<InputField>();
            field.onEndEdit.AddListener((UnityAction<string>)System.Delegate.CreateDelegate(typeof(UnityAction<string>), setter, $"OnGP{direction}EffortValueChanged"));
            EngineHost.SetField(setter, "_handle" + direction, handle);
            EngineHost.SetField(setter, "_inputField" + direction, field);
            EngineHost.SetField(setter, "_effortText" + direction, new GameObject(direction + " Effort Text", typeof(RectTransform)).AddComponent<Text>());
        }
        return setter;
    }

    [Fact]
    public void EffortSetterFieldsSetTheEffortCapabilityClampsTheHandlesAndNoPossibleDirectionWarns()
    {
        ResetVariables();
        VariablesUpdater updater = null;
        EffortSetter setter = null;
        // The setter is placed from inside the load callback, so it exists once scene 0 has
        // loaded.
        EngineHost.LoadScene(0, () => setter = PlaceEffortSetter(updater = new GameObject("Systems").AddComponent<VariablesUpdater>()));
        Run(0.1f);
        var frontField = Field<InputField>(setter, "_inputFieldFront");
        // "-40" gives an effort of (−40 + 100) / 100 = 0.6, with "-40%" in the text and "-40" kept
        // in the field.
        frontField.onEndEdit.Invoke("-40");
        Assert.Equal(0.6f, Variables.PatientEffort[90], 4);
        Assert.Equal("-40%", Field<Text>(setter, "_effortTextFront").text);
        Assert.Equal("-40", frontField.text);

        // 50% is stored first. Reducing capability to 6 then clamps the effort to 4/3 and writes
        // "33" back to the field.
        frontField.onEndEdit.Invoke("50");
        Variables.PatientCapability[90] = 6;
        updater.PatientCapabilityChanged();
        Assert.Equal(4f / 3, Variables.PatientEffort[90], 3);
        Assert.Equal("33", frontField.text);

        var warning = Field<GameObject>(setter, "_warning");
        Assert.False(warning.activeSelf);
        // −100 in every direction leaves no possible session, which shows the warning. Giving the
        // right direction 0 clears it.
        foreach (var direction in new[] { "Front", "Right", "Back", "Left" })
            Field<InputField>(setter, "_inputField" + direction).onEndEdit.Invoke("-100");
        Assert.True(warning.activeSelf);
        Field<InputField>(setter, "_inputFieldRight").onEndEdit.Invoke("0");
        Assert.False(warning.activeSelf);
    }

    [Fact]
    public void SecondScreenChoiceIsSavedAndAppliedAtTheNextStart()
    {
        StartScene();
        var click = Find<SwitchBox>().GetComponent<Button>().onClick;
        // The click saves the choice at once, and the cursor sits at the midpoint 0.2 s later.
        click.Invoke();
        Run(0.2f);
        Assert.True(Settings.GetBool("enableSecondScreenDisplay"));
        AssertNear(new Vector3(0.5f, 0), Find<SwitchBox>().cursor.anchorMin);

        // The restart with two displays applies the saved choice. The second display turns on, XR
        // is off, and the second camera is parented to the main camera.
        EngineHost.Reset();
        EngineHost.SetDisplays(2);
        SceneBuilder.Build();
        Run(0.1f);
        var secondCamera = GameObject.Find("Second Screen Camera");
        Assert.True(Display.displays[1].active);
        Assert.False(UnityEngine.XR.XRSettings.enabled);
        Assert.Equal("Main Camera", secondCamera.transform.parent.name);

        click = Find<SwitchBox>().GetComponent<Button>().onClick;
        click.Invoke();
        click.Invoke();
        // After the two clicks the saved flag is false, so the next StartScene builds no second
        // camera.
        Assert.False(Settings.GetBool("enableSecondScreenDisplay"));
        StartScene();
        Assert.False(GameObject.Find("Second Screen Camera"));
    }

    [Fact]
    public void LevelInitialiserSetsTheLevelsVariablesAndTellsTheUpdater()
    {
        // Each variable starts at the opposite of what the level sets, so the assertions prove the
        // initialiser wrote them.
        Variables.VRMode = false; Variables.DistanceFromCenter = 1; Variables.Menu = true;
        StartScene();
        Assert.True(Variables.VRMode);
        Assert.Equal(3, Variables.DistanceFromCenter);
        Assert.False(Variables.Menu);

        int heard = 0;
        Find<VariablesUpdater>().OnReturnToCenterModeChanged.AddListener(on => heard++);
        // OnValidate, invoked by name, tells the updater of the return-to-centre mode exactly
        // once.
        Find<LevelInitialiaser>().SendMessage("OnValidate");
        Assert.Equal(1, heard);
    }
}
