/*
 * Plays drops with simulated leaning and checks the measures drawn from them. These are the LOS
 * results with their panel texts, the recorder's path line, the free-mode exit counts and
 * collecting times, and LOS.Computer run directly on hand-made records. A drop's world position is
 * divided by 3 to get a lean target, matching the factor of 3 between lean and world units that
 * RoundTests shows for the player.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The LOS results of taken drops, the free-mode results and the recorded path.</summary>
public class ResultTests : GameTest
{
    static string Text(string field) => Field<Text>(Find<GUIBehaviour>(), field).text;

    [Fact]
    public void StraightThenCurvedLeansGiveTheirMeasuresOnThePanel()
    {
        // Waiting 0.5 s before moving puts the reaction time between 0.4 and 0.6. A straight lean
        // onto the goal then gives excursions and directional control of 1.
        StartPlaying();
        var goal = (Vector2)(WaitForDrop(1.1f).transform.position / 3);
        Run(0.5f);
        LeanAlong(0.5f, Vector2.zero, goal);
        Run(1.2f);

        var first = Variables.GetResults().Single();
        Assert.InRange(first.reactionTime.Value, 0.4f, 0.6f);
        Assert.Equal(1, first.endExcursion, 2);
        Assert.Equal(1, first.maxExcursion, 2);
        Assert.Equal(1, first.directionalControl, 2);
        Assert.InRange(first.meanVelocity, 0.8f * 8 / 0.55f, 0.8f * 8 / 0.45f);
        Assert.Equal("Non", Text("_lastUsableRecordsText"));
        Assert.Equal("100", Text("_lastEndExcursionText"));

        var recorderLine = Find<Recorder>().GetComponent<LineRenderer>();
        LeanAlong(0.5f, goal, goal / 2);
        // The path line is sampled every frame while the lean returns to the centre. It must hold
        // several points at first and be emptied at some frame on the way back.
        var counts = new List<int> { recorderLine.positionCount };
        for (int frame = 1; frame <= 30; frame++)
        {
            Lean(goal / 2 * (1 - frame / 30f));
            EngineHost.Step(Frame);
            counts.Add(recorderLine.positionCount);
        }
        Assert.True(counts[0] > 5);
        Assert.Contains(counts, count => count <= 1);

        goal = WaitForDrop(3.1f).transform.position / 3;
        Run(0.5f);
        // The midpoint is pushed sideways by 0.4 of the goal vector at right angles, which bends
        // the path enough to bring directional control below 0.5.
        var side = new Vector2(goal.y, -goal.x) * 0.4f;
        LeanAlong(0.25f, Vector2.zero, goal / 2 + side, goal);
        Run(1.2f);

        var second = Variables.GetResults().Last();
        Assert.Equal(2, Variables.GetResults().Count);
        Assert.InRange(second.directionalControl, 0, 0.5f);
        Assert.Equal("Oui", Text("_lastUsableRecordsText"));
        Assert.Equal("1 (50%)", Text("_usableRecordsText"));
        // The panel shows the deviation as a rounded percentage and the reaction time with two
        // decimals.
        Assert.Equal($"{Mathf.RoundToInt(second.directionalControl * 100)}", Text("_meanDeviationText"));
        Assert.Equal($"{second.reactionTime:F2}", Text("_reactionTimeText"));
    }

    [Fact]
    public void LeanStartingBefore250MillisecondsSavesNoResult()
    {
        StartPlaying();
        var goal = (Vector2)(WaitForDrop(1.1f).transform.position / 3);
        // The lean starts the moment the drop appears. The drop is counted as taken, but the
        // premature start yields no result.
        LeanAlong(0.3f, Vector2.zero, goal);
        Run(1.2f);
        Assert.Equal(1, Variables.DropTaken);
        Assert.Empty(Variables.GetResults());
    }

    [Fact]
    public void FreeModeCountsExitsAndCollectingTime()
    {
        StartPlaying();
        Find<GUIBehaviour>().OnReturnToCenterModeToggled(false);
        // 1.05 m beside the drop, back to the centre, then onto it: no exit.
        var goal = (Vector2)(WaitForDrop(1.1f).transform.position / 3);
        LeanAlong(1, Vector2.zero, goal + new Vector2(0.35f, 0), Vector2.zero, goal);
        Run(1.2f);
        var result = Variables.GetFreeModeResults().Single();
        Assert.Equal(0, result.ExitsCount);
        Assert.InRange(result.CollectingTime, 2.7f, 2.9f);

        // Onto the next drop, out 2.1 m past it and back: one exit.
        var next = (Vector2)(WaitForDrop(3.1f).transform.position / 3);
        LeanAlong(0.3f, goal, next);
        Run(0.3f);
        LeanAlong(0.3f, next, next * (1 + 0.7f / next.magnitude), next);
        Run(1.2f);
        result = Variables.GetFreeModeResults().Last();
        Assert.Equal(1, result.ExitsCount);
        // "0.5" is the mean of the two drops' exit counts, 0 and 1.
        Assert.Equal("0.5", Text("_exitsCountText"));
        Assert.Equal($"{Variables.GetFreeModeResults().Average(r => r.CollectingTime):F2}", Text("_collectTimeText"));

        // A drop taken before any record follows its spawn (nothing is recorded while paused) saves no result.
        Variables.GamePaused = true;
        Run(0.1f);
        Variables.GamePaused = false;
        // A drop made from the spawner's prefab is announced to the recorder and taken at once.
        // The recorder logs the error, and the result count stays at 2.
        var unrecorded = Object.Instantiate(Field<Drop>(Find<Spawner>(), "_dropPrefab"), Vector3.zero, Quaternion.identity);
        Find<Recorder>().DropSpawned(unrecorded.gameObject);
        unrecorded.OnPlayerTaken.Invoke();
        Assert.Equal(2, Variables.GetFreeModeResults().Count);
        Assert.True(Logged("Error", "No record (after spawn) found."));
    }

    /// <summary>
    /// All records lie on the y-axis, so a y value is also the distance from the centre.
    /// </summary>
    static List<LOS.Record> Records(params (float time, float y)[] samples) =>
        samples.Select(s => new LOS.Record { time = s.time, position = new Vector2(0, s.y) }).ToList();

    [Fact]
    public void ComputerFindsEachMovementStartAndEndsThePrimaryMovementAtTheFirstStop()
    {
        // Movement candidates are found at 1 and 2.5. With a reaction time of 1, the primary
        // movement ends at the first stop, 0.4 against the goal's 0.8, giving an end excursion of
        // 0.5. The later 0.8 gives a maximum excursion of 1.
        var records = Records((1, 0), (1.5f, 0), (2, 0), (2.5f, 0.2f), (3, 0.4f), (3.5f, 0.4f), (4, 0.8f), (4.5f, 0.6f));
        var computer = new LOS.Computer(records, 1, new Vector2(0, 0.8f), 180);

        Assert.Equal(new List<float> { 1, 2.5f }, computer.ComputeReactionTimeCandidates());

        computer.SetReactionTime(1);
        Assert.Equal(0.5f, computer.result.endExcursion, 3);
        Assert.Equal(1, computer.result.maxExcursion, 3);
        Assert.Equal(0.4f * 8 / 1, computer.result.meanVelocity, 3);
        Assert.True(computer.result.isFullyUsable);
    }

    [Fact]
    public void ComputerIgnoresRecordsBeforeTheSpawnAndFindsNothingWithoutMovement()
    {
        // All movement happens before the spawn time of 1, so no candidate is found, and forcing a
        // reaction time of 0.5 still leaves the result not fully usable.
        var computer = new LOS.Computer(Records((0, 0), (0.5f, 0.5f), (1, 0.5f), (1.5f, 0.5f)), 1, new Vector2(0, 0.8f), 180);

        Assert.Empty(computer.ComputeReactionTimeCandidates());
        computer.SetReactionTime(0.5f);
        Assert.False(computer.result.isFullyUsable);
    }
}
