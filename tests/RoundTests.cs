/*
 * Plays the bee game through simulated platform input and checks what it visibly does. The
 * platform becomes ready only after a shake and a settle, and the player follows the lean. Drops
 * are taken, missed and rescaled, and pollen is carried to the hive. The honey jar fills and hands
 * over to the next jar at the goal. Lean values appear in the world multiplied by 3, as the player
 * and drop positions show.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Get the platform ready, move the bee and play rounds.</summary>
public class RoundTests : GameTest
{
    [Fact]
    public void PlatformGetsReadyAfterTheShakeAndTheBeeFollowsTheLean()
    {
        StartScene();
        var player = Find<Player>();
        var input = SolviraDevelopment.PlatformPackage.StaticVR.StaticVR_Manager.Input;
        // Standing still is not enough. The platform becomes ready only between 0.5 and 1.1 s
        // after a short lean and a return to the centre.
        Run(1);
        Assert.False(Variables.PlatformsAreReady);

        Lean(new Vector2(0.6f, 0));
        Run(0.1f);
        Lean(Vector2.zero);
        Run(0.5f);
        Assert.False(Variables.PlatformsAreReady);
        Run(0.6f);
        Assert.True(Variables.PlatformsAreReady);

        // A lean of 0.5 puts the player at x = 1.5, facing +x.
        Lean(new Vector2(0.5f, 0));
        Run(0.5f);
        Assert.Equal(0.5f * 3, player.transform.position.x, 3);
        Assert.Equal(1, Vector3.Dot(player.transform.forward, Vector3.right), 2);

        // With no weight on the platform, the player goes back to the origin.
        input.TotalWeight = 0;
        Run(0.1f);
        AssertNear(Vector3.zero, player.transform.position);
    }

    [Fact]
    public void InstantReadyObserverIsReadyOnItsFirstFrame()
    {
        EngineHost.Reset();
        var go = new GameObject("Observer");
        // The object stays inactive until the private flag is set, so the component starts with
        // instant ready on. Its ready event must then fire exactly once.
        go.SetActive(false);
        var observer = go.AddComponent<PlatformObserver>();
        EngineHost.SetField(observer, "_debugInstantReady", true);
        int ready = 0;
        Field<UnityEngine.Events.UnityEvent>(observer, "_onPlatformReady").AddListener(() => ready++);
        go.SetActive(true);
        Run(0.5f);
        Assert.Equal(1, ready);
    }

    [Fact]
    public void TakingADropCarriesPollenToTheHiveAndFillsTheJar()
    {
        StartPlaying();
        var player = Find<Player>();
        Run(1);
        var drop = Drops().Single();
        // The first drop appears at a height of 0.8 × 3, and a lean of 0.8 held for 1.2 s takes
        // it.
        AssertNear(new Vector3(0, 0.8f * 3, 0), drop.transform.position);

        Lean(new Vector2(0, 0.8f));
        Run(1.2f);
        Assert.Equal(1, Variables.DropTaken);
        Assert.NotNull(player.FollowingPollen);
        Assert.Equal(player.FollowPoint, player.FollowingPollen.ObjectToFollow);
        // The drop counter uses non-breaking spaces around the slash.
        Assert.Equal("1\u00A0/\u00A01", Field<Text>(Find<GUIBehaviour>(), "_dropText").text);
        Assert.Equal("<sprite index=\"1\">", Field<TMPro.TextMeshProUGUI>(Find<GUIBehaviour>(), "_panelDropTakenText").text);
        // The poof effect plays 0.9 s after the take, and 0.2 s later the drop is destroyed.
        Run(0.9f);
        Assert.True(drop.GetComponentInChildren<ParticleSystem>().isPlaying);
        Assert.Equal("Poof", drop.GetComponent<AudioSource>().clip.name);
        Run(0.2f);
        Assert.False(drop);

        // Returning to the centre hands the pollen to the hive, which adds 0.1 to the jar and
        // brings the next drop 1.1 s later.
        Lean(Vector2.zero);
        Run(2);
        Assert.Null(player.FollowingPollen);
        Assert.Contains("Receive", GameObject.Find("Hive").GetComponent<Animator>().Triggers);
        Assert.Equal(0.1f, GameObject.Find("Honey Jar").GetComponent<Honey>().Percentage, 3);
        Run(1.1f);
        Assert.Single(Drops());
    }

    [Fact]
    public void MissedDropCountsAndTheNextComesBackAtTheCentre()
    {
        StartPlaying();
        // With a delay of 2, the drop is counted as missed after 2.1 s and starts disappearing. It
        // is gone after a further 4 s.
        Variables.DisappearanceDelay = 2;
        Run(1);
        var drop = Drops().Single();
        Run(2.1f);
        Assert.Equal(1, Variables.DropMissed);
        Assert.True(drop.GetComponent<Drop>().IsDisappearing);
        Run(4);
        Assert.False(drop);
        Assert.Empty(Drops());

        // A short lean away and back to the centre comes before the next drop is awaited.
        Lean(new Vector2(0.3f, 0));
        Run(0.2f);
        Lean(Vector2.zero);
        Assert.True(WaitForDrop(3.1f));
    }

    [Fact]
    public void FreeModeDeliversPollenToTheJarAndSpawnsWithoutReturning()
    {
        StartPlaying();
        // In free mode there is no hive, no pollen is carried, and the next drop comes without a
        // return to the centre; it can be missed in the same way.
        Find<GUIBehaviour>().OnReturnToCenterModeToggled(false);
        Assert.False(GameObject.Find("Hive"));
        Variables.DisappearanceDelay = 2;
        Run(1);
        Lean(new Vector2(0, 0.8f));
        Run(1.2f);
        Assert.Equal(1, Variables.DropTaken);
        Assert.Null(Find<Player>().FollowingPollen);
        var next = WaitForDrop(3.1f);

        Run(2.1f);
        Assert.Equal(1, Variables.DropMissed);
        Assert.True(next.GetComponent<Drop>().IsDisappearing);
        Assert.True(WaitForDrop(3.1f));
    }

    [Fact]
    public void JarEmptiesAtTheGoalAndTheNextJarAppearsAndFills()
    {
        StartScene();
        var updater = Find<VariablesUpdater>();
        var jar = GameObject.Find("Honey Jar").GetComponent<Honey>();
        // One take short of the goal, the jar fills to 0.9. Reaching the goal brings it near full
        // within 0.45 s and shows Extra Jar 1. After 2.7 s the first jar is empty and the extra
        // jar full, with no second extra jar.
        updater.DropTaken = Variables.PickupNumberGoal - 1;
        Run(2.1f);
        Assert.Equal(0.9f, jar.Percentage, 3);
        Assert.False(GameObject.Find("Extra Jar 1"));

        updater.DropTaken = Variables.PickupNumberGoal;
        Run(0.45f);
        Assert.InRange(jar.Percentage, 0.99f, 1);
        Assert.True(GameObject.Find("Extra Jar 1"));
        Run(2.7f);
        Assert.Equal(0, jar.Percentage, 2);
        Assert.Equal(1, GameObject.Find("Extra Jar 1").GetComponent<Honey>().Percentage, 2);
        Assert.False(GameObject.Find("Extra Jar 2"));
    }

    [Fact]
    public void ZeroHoldTakesADropThePlayerJumpsOver()
    {
        StartPlaying();
        Variables.HoldDuration = 0;
        Run(1);
        // With no hold time, jumping to 1.6, twice the drop's 0.8, still takes the drop passed
        // over.
        Lean(new Vector2(0, 1.6f));
        Run(0.1f);
        Assert.Equal(1, Variables.DropTaken);
    }

    [Fact]
    public void ObjectiveSizeRescalesLiveDrops()
    {
        StartPlaying();
        Run(1);
        // A size of 150 scales x and z by 1.5 and leaves the height at 1.
        Field<SolviraDevelopment.Parameters.SliderBlock>(Find<GUIBehaviour>(), "_objectiveSizeSlider").SetValue(150);
        AssertNear(new Vector3(1.5f, 1, 1.5f), Drops().Single().transform.localScale);
    }

    [Fact]
    public void RandomOrderWithoutStepsNeverJittersTowardThePreviousAxis()
    {
        StartScene();
        Variables.LOSSteps = false;
        var spawner = Find<Spawner>();
        // DrawAngle is private and reached by reflection. The previous axis is read before each
        // call because the call replaces it.
        var drawAngle = typeof(Spawner).GetMethod("DrawAngle", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        for (int draw = 0; draw < 200; draw++)
        {
            int? previousAxis = Field<int?>(spawner, "_lastDrawnAngle");
            int angle = (int)drawAngle.Invoke(spawner, null);
            // (a − p + 540) % 360 − 180 is the signed difference folded into [−180, 180). For
            // example, p = 90 and a = 0 give −90, whose magnitude of 90 is the smallest allowed.
            if (previousAxis != null) Assert.InRange(System.Math.Abs((angle - previousAxis.Value + 540) % 360 - 180), 90, 180);
        }
    }
}
