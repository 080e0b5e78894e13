/*
 * Builds UI objects on RectTransforms after EngineHost.Reset and drives them through their pointer
 * handlers, properties, layout rebuilds and Run. Objects are usually deactivated while private
 * fields are set through EngineHost.SetField, then activated, so each widget starts with its
 * references in place. Results are read back as anchors, active states, colours, fill amounts and
 * reported values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The UI widgets, placed as a scene would place them.</summary>
public class WidgetTests : GameTest
{
    /// <summary>A UI object, inactive until the test has set its fields, as a loaded scene is.</summary>
    static GameObject UI(string name, Transform parent = null)
    {
        var go = new GameObject(name, typeof(RectTransform));
        // Passing false keeps the child's local values, so sizes and positions set afterwards are
        // relative to the parent.
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// This event is shared by calls that need no position; the drag builds its own event with a
    /// position.
    /// </summary>
    static readonly PointerEventData Pointer = new PointerEventData(null);

    [Fact]
    public void FlexibleLayoutSharesTheFreeSpaceByWeight()
    {
        EngineHost.Reset();
        var root = UI("Row");
        ((RectTransform)root.transform).sizeDelta = new Vector2(1000, 100);
        var layout = root.AddComponent<FlexibleLayout>();
        layout.padding = new RectOffset { left = 100, right = 100 };
        layout.spacingValue = 50;
        layout.spacingMethod = FlexibleLayout.SpacingMethod.SpaceBetween;
        var first = UI("First", root.transform);
        var second = UI("Second", root.transform);
        second.AddComponent<FlexibleLayoutElement>().SpaceTaken = 3;

        // The 1000-wide row minus 100 padding on each side and one 50 gap leaves 750, split 1:3
        // into 187.5 and 562.5; the first child spans 100 to 287.5 (anchors 0.1 to 0.2875), and
        // the second spans 337.5 to 900 (0.3375 to 0.9).
        LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)root.transform);

        var a = (RectTransform)first.transform;
        var b = (RectTransform)second.transform;
        Assert.Equal(0.1f, a.anchorMin.x, 4);
        Assert.Equal(0.2875f, a.anchorMax.x, 4);
        Assert.Equal(0.3375f, b.anchorMin.x, 4);
        Assert.Equal(0.9f, b.anchorMax.x, 4);
        Assert.Equal(1000, b.rect.width + a.rect.width + 250, 2);
    }

    [Fact]
    public void PopupShowsOnHover()
    {
        EngineHost.Reset();
        var go = UI("Info");
        go.SetActive(false);
        var popup = go.AddComponent<Popup>();
        var content = UI("Content", go.transform);
        EngineHost.SetField(popup, "_popup", content);
        EngineHost.SetField(popup, "_image", go.AddComponent<Image>());
        go.SetActive(true);
        Assert.False(content.activeSelf);

        // The content starts hidden after activation, is shown on pointer enter and hidden again
        // on exit.
        popup.OnPointerEnter(Pointer);
        Assert.True(content.activeSelf);
        popup.OnPointerExit(Pointer);
        Assert.False(content.activeSelf);
    }

    [Fact]
    public void ToggleGroupKeepsOnePressedButton()
    {
        EngineHost.Reset();
        var root = UI("Group");
        root.SetActive(false);
        var buttons = new List<ToggleButton>();
        for (int i = 0; i < 2; i++)
        {
            var go = UI("Button " + i, root.transform);
            var button = go.AddComponent<ToggleButton>();
            EngineHost.SetField(button, "_text", UI("Text", go.transform).AddComponent<Text>());
            EngineHost.SetField(button, "_background", go.AddComponent<Image>());
            buttons.Add(button);
        }
        var group = root.AddComponent<ToggleGroup>();
        EngineHost.SetField(group, "_buttons", buttons);
        EngineHost.SetField(group, "_preselectedButton", buttons[0]);
        root.SetActive(true);
        // After activation and one Run the preselected button is pressed and shown on black;
        // pressing the other releases it, and it turns back to white.
        Run(0.05f);
        Assert.True(buttons[0].Pressed);
        Assert.Equal(Color.black, Field<Image>(buttons[0], "_background").color);

        buttons[1].OnPointerClick(Pointer);
        Assert.True(buttons[1].Pressed);
        Assert.False(buttons[0].Pressed);
        Assert.Equal(Color.white, Field<Image>(buttons[0], "_background").color);

        // Clicking the pressed button again releases it, so the group can end with no button
        // pressed.
        buttons[1].Click();
        Assert.False(buttons[1].Pressed);
    }

    [Fact]
    public void UIEnablerGreysAndRestoresItsElements()
    {
        EngineHost.Reset();
        var go = UI("Block");
        var enabler = go.AddComponent<UIEnabler>();
        var slider = go.AddComponent<Slider>();
        var text = UI("Label", go.transform).AddComponent<Text>();
        enabler.selectables.Add(slider);
        enabler.texts.Add(text);

        // Setting Interactable to false disables each listed selectable and gives each listed text
        // textColorDisabled; setting it to true restores interactable and textColor.
        enabler.Interactable = false;
        Assert.False(slider.interactable);
        Assert.Equal(enabler.textColorDisabled, text.color);
        enabler.Interactable = true;
        Assert.True(slider.interactable);
        Assert.Equal(enabler.textColor, text.color);
    }

    [Fact]
    public void UIHandleFollowsADragAndReportsItsValue()
    {
        EngineHost.Reset();
        var canvas = UI("Canvas");
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1920, 1080);
        var area = UI("Area", canvas.transform);
        ((RectTransform)area.transform).sizeDelta = new Vector2(200, 200);
        var go = UI("Handle", area.transform);
        go.SetActive(false);
        var handle = go.AddComponent<UIHandle>();
        EngineHost.SetField(handle, "_inside", go.AddComponent<Image>());
        EngineHost.SetField(handle, "_outline", UI("Outline", go.transform).AddComponent<Image>());
        EngineHost.SetField(handle, "_bottomLeft", new Vector2(-1, -1));
        go.SetActive(true);
        float reported = float.NaN;
        handle.ValueXChanged.AddListener(value => reported = value);

        handle.OnPointerDown(Pointer);
        // The canvas centre is (960, 540), so the drag lands 50 right and 500 up; in the 200 by
        // 200 area with a bottom-left of (-1, -1), x reports 0.5, y is held at 1, and the handle
        // sits at (50, 100).
        handle.OnDrag(new PointerEventData(null) { position = new Vector2(960 + 50, 540 + 500) });

        Assert.Equal(0.5f, reported, 4);
        Assert.Equal(1, handle.ValueY, 4);
        AssertNear(new Vector2(50, 100), ((RectTransform)go.transform).anchoredPosition);
    }

    [Fact]
    public void TimerFillsOverItsTimeAndEnds()
    {
        EngineHost.Reset();
        // The static pause flag is shared across tests, so it is set to unpaused before the timer
        // runs.
        Variables.GamePaused = false;
        var go = UI("Timer");
        go.SetActive(false);
        var timer = go.AddComponent<Timer>();
        var image = go.AddComponent<Image>();
        EngineHost.SetField(timer, "_timerImage", image);
        int ended = 0;
        Field<UnityEngine.Events.UnityEvent>(timer, "_onTimerEnd").AddListener(() => ended++);
        go.SetActive(true);
        timer.TotalTime = 2;
        // TotalTime is set after activation, and Relaunch restarts the count with that value.
        timer.Relaunch();

        // One second of two fills half the image; after 2.1 s the end event has fired once, the
        // timer is paused and the fill is exactly 1.
        Run(1);
        Assert.Equal(0.5f, image.fillAmount, 1);
        Run(1.1f);
        Assert.Equal(1, ended);
        Assert.True(timer.Paused);
        Assert.Equal(1, image.fillAmount);
    }
}
