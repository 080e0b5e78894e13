using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Starts the game scene as the start builds it, with the Variables the tests rely on, and steps
/// frames with a fixed delta. Tests run one at a time (the engine and Variables are static).
/// </summary>
public abstract class GameTest
{
    protected const float Frame = 1f / 60;

    /// <summary>Resets the engine (so that no scene hears the Variables) and the Variables.</summary>
    protected static void ResetVariables()
    {
        EngineHost.Reset();
        foreach (int degree in new[] { 0, 90, 180, 270 })
        {
            Variables.PatientCapability[degree] = Variables.TheoryMaxCapability[degree];
            Variables.PatientEffort[degree] = 0.8f;
        }
        Variables.PatientGlobalEffort = 1; Variables.PatientHeight = 180; Variables.HoldDuration = 1; Variables.DisappearanceDelay = 10;
        Variables.LOSSteps = true; Variables.LOSStepsToggleCache = false; Variables.ObjectiveSize = 100; Variables.ObjectiveOrder = ObjectiveOrders.Random;
        Variables.PresetIndex = 0; Variables.FlexibleSupport = false; Variables.session_duration = 0; Variables.ReturnToCenterMode = true;
        Variables.FrontEffortSliderCache = Variables.RightEffortSliderCache = Variables.BackEffortSliderCache = Variables.LeftEffortSliderCache = null;
        Variables.ClearResults(); Variables.ClearFreeModeResults();
    }

    /// <summary>Resets the engine and the Variables, builds the game scene and runs its first frames.</summary>
    protected static void StartScene(float seconds = 0.1f)
    {
        ResetVariables();
        SceneBuilder.Build();
        EngineHost.Run(seconds, Frame);
    }

    protected static void Run(float seconds) => EngineHost.Run(seconds, Frame);

    protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    protected static T Field<T>(object target, string field) => EngineHost.GetField<T>(target, field);

    protected static void Press(string key)
    {
        EngineHost.PressKey(key);
        EngineHost.Step(Frame);
        EngineHost.ReleaseKey(key);
        EngineHost.Step(Frame);
    }

    /// <summary>Puts a patient of 180 cm on the platform, leaning by the given LOS units.</summary>
    protected static void Lean(Vector2 lean)
    {
        var input = SolviraDevelopment.PlatformPackage.StaticVR.StaticVR_Manager.Input;
        input.TotalWeight = 70;
        float height = 0.5527f * Variables.PatientHeight / 100f;
        input.CenterOfPressure = new Vector2((float)System.Math.Tan(lean.x * 8 * Mathf.Deg2Rad) * height, (float)System.Math.Tan(lean.y * 8 * Mathf.Deg2Rad) * height);
    }

    /// <summary>Steps frames until a drop that is not disappearing is there, for at most the given time.</summary>
    protected static GameObject WaitForDrop(float seconds)
    {
        for (float waited = 0; waited < seconds; waited += Frame)
        {
            var drop = Drops().FirstOrDefault(d => !d.GetComponent<Drop>().IsDisappearing);
            if (drop) return drop;
            EngineHost.Step(Frame);
        }
        return null;
    }

    protected static void AssertNear(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
    {
        Xunit.Assert.True((expected - actual).magnitude <= tolerance, $"expected {expected}, got {actual}");
    }

    /// <summary>Leans along straight legs through the given points, each leg taking the given time.</summary>
    protected static void LeanAlong(float legSeconds, params Vector2[] points)
    {
        for (int leg = 1; leg < points.Length; leg++)
            for (float t = Frame; t <= legSeconds + 1e-4f; t += Frame)
            {
                Lean(Vector2.Lerp(points[leg - 1], points[leg], t / legSeconds));
                EngineHost.Step(Frame);
            }
    }

    /// <summary>Plays the scene in clockwise order (the first drop in front), the platform shaken and ready.</summary>
    protected static void StartPlaying()
    {
        StartScene();
        Variables.ObjectiveOrder = ObjectiveOrders.Clockwise;
        Press("space");
        Lean(new Vector2(0.6f, 0));
        Run(0.1f);
        Lean(Vector2.zero);
        Run(1.1f);
    }

    protected static IEnumerable<GameObject> Drops() => GameObject.FindGameObjectsWithTag("Drop");

    protected static bool Logged(string level, string part) => Debug.Messages.Any(m => m.StartsWith(level) && m.Contains(part));
}
