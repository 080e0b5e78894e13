/*
 * Exercises the shared library through xUnit facts on the GameTest base. It covers 2D lines,
 * segments, ellipses and circles with their Intersection2D results, searches in sorted lists,
 * sequence splitting and file writing, and the time-based SlidingAverage. It also covers string
 * encryption, patient and session records, weighted random drawing, vector and angle helpers, and
 * the static Variables that turn capability and effort into reach and spawn geometry. Each fact
 * builds its own inputs. Facts that depend on the engine clock reset EngineHost first and move
 * time forward with Run. The Variables fact resets the static state first, because its later
 * assignments change that state in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The library of geometry, search, collection, averaging, encryption and data types.</summary>
public class LibraryTests : GameTest
{
    [Fact]
    public void LineFindsParallelsIntersectionsAndCirclePoints()
    {
        // The expectations show that the second constructor argument acts as a direction. (1,0)
        // and (2,0) count as parallel although the second line sits at y = 3 and the lengths
        // differ, while (1,1) does not.
        Assert.True(new Line(Vector2.zero, new Vector2(1, 0)).IsParallelTo(new Line(new Vector2(0, 3), new Vector2(2, 0))));
        Assert.False(new Line(Vector2.zero, new Vector2(1, 0)).IsParallelTo(new Line(Vector2.zero, new Vector2(1, 1))));

        // The second line passes through (1,-1) going straight up, so it is x = 1 and meets the
        // x-axis at (1,0).
        var crossing = new Line(Vector2.zero, new Vector2(1, 0)).IntersectionWith(new Line(new Vector2(1, -1), new Vector2(0, 1)));
        Assert.Equal(Intersection2D.Type.Single, crossing.type);
        AssertNear(new Vector2(1, 0), crossing.points[0]);
        // Both lines run along the diagonal and (1,1) lies on the first, so they coincide and the
        // result is Infinite rather than Single.
        Assert.Equal(Intersection2D.Type.Infinite, new Line(Vector2.zero, Vector2.one).IntersectionWith(new Line(Vector2.one, Vector2.one * 2)).type);

        // The circle is centred on the origin here, and the two crossings are expected in order of
        // increasing x: (-2,0), then (2,0).
        var onRadiusTwo = new Line(Vector2.zero, new Vector2(1, 0)).IntersectionsWithCircle(2);
        AssertNear(new Vector2(-2, 0), onRadiusTwo[0]);
        AssertNear(new Vector2(2, 0), onRadiusTwo[1]);
        // The line y = 1 only touches the unit circle, so every point returned, whether one or a
        // repeated pair, must be (0,1).
        var tangent = new Line(new Vector2(0, 1), new Vector2(1, 0)).IntersectionsWithCircle(1);
        Assert.All(tangent, point => AssertNear(new Vector2(0, 1), point));
        // Two equal points give no direction, and WithPoints reports this as
        // ArgumentNullException.
        Assert.Throws<ArgumentNullException>(() => Line.WithPoints(Vector2.one, Vector2.one));
        // Straight down reads 270, so angles run counter-clockwise from +x within a full turn.
        Assert.Equal(270, Line.WithPoints(Vector2.zero, new Vector2(0, -1)).GetAbsoluteAngle(), 3);
        // The line through (0,0) and (1,2) has slope 2, so at x = 2.5 its y is 5.
        Assert.Equal(5, Line.WithPoints(Vector2.zero, new Vector2(1, 2)).GetY(2.5f), 4);
    }

    [Fact]
    public void SegmentsEllipsesAndCirclesKeepOnlyTheirOwnPoints()
    {
        var segment = Segment.WithPoints(Vector2.zero, new Vector2(2, 0));
        // The vertical line x = 3 would cross the infinite line y = 0, but it falls past the
        // segment's end at x = 2, so the result is None.
        Assert.Equal(Intersection2D.Type.None, segment.IntersectionWith(new Line(new Vector2(3, -1), new Vector2(0, 1))).type);
        AssertNear(new Vector2(1, 0), segment.IntersectionWith(Segment.WithPoints(new Vector2(1, -1), new Vector2(1, 1))).points[0]);
        // (5,2) is off the segment, but its projection lands at y = 2 on a segment of length 4,
        // giving progress 0.5.
        Assert.Equal(0.5f, Segment.WithPoints(Vector2.zero, new Vector2(0, 4)).GetProgressOf(new Vector2(5, 2)), 4);

        // A negative semi-axis is stored as its magnitude, as the xAxis of 2 shows.
        var ellipse = new Ellipse2D(Vector2.zero, -2, 1);
        Assert.Equal(2, ellipse.xAxis);
        Assert.True(ellipse.Contains(new Vector2(2, 0)));
        // (1.5, 0.8) gives 2.25/4 + 0.64 = 1.2025, which is above 1, so it is outside; the
        // boundary point (2,0) counts as inside.
        Assert.False(ellipse.Contains(new Vector2(1.5f, 0.8f)));
        // A segment from the centre leaves the ellipse once, and the hit must satisfy x²/4 + y² =
        // 1.
        var hits = ellipse.IntersectionsWithSegment(Segment.WithPoints(Vector2.zero, new Vector2(10, 10)));
        Assert.Single(hits.points);
        Assert.Equal(1, hits.points[0].x * hits.points[0].x / 4 + hits.points[0].y * hits.points[0].y, 4);
        // With a zero x semi-axis, the horizontal line y = 0.5 still yields a single crossing.
        Assert.Equal(Intersection2D.Type.Single, new Ellipse2D(Vector2.zero, 0, 1).IntersectionsWithLine(new Line(new Vector2(-1, 0.5f), new Vector2(1, 0))).type);
        // On x = 1, y² = 1 − 1/4 = 0.75. The lower point comes first even though the line's
        // direction points downward.
        var vertical = ellipse.IntersectionsWithLine(new Line(new Vector2(1, 5), new Vector2(0, -1)));
        AssertNear(new Vector2(1, -Mathf.Sqrt(0.75f)), vertical.points[0]);
        AssertNear(new Vector2(1, Mathf.Sqrt(0.75f)), vertical.points[1]);

        // A radius of −1 behaves as 1, and (1,2), exactly 1 away, counts as inside. (2,2) is √2
        // away, so it is outside.
        Assert.True(new Circle2D(Vector2.one, -1).Contains(new Vector2(1, 2)));
        Assert.False(new Circle2D(Vector2.one, 1).Contains(new Vector2(2, 2)));
        Assert.Equal(Intersection2D.Type.Multiple, Intersection2D.Auto(new[] { Vector2.zero, Vector2.one }).type);
    }

    [Fact]
    public void SearchesFindTheClosestElementsOrSayNone()
    {
        // In {1,3,5}, the first value ≥ 4 is 5 at index 2 and the last value ≤ 4 is 3 at index 1.
        // The index searches return null when nothing qualifies, including on an empty list, while
        // the element search throws NoSuchElementException instead.
        var list = new List<int> { 1, 3, 5 };
        Assert.Equal(2, list.FindIndexOfClosestElementAboveOrEqual(4));
        Assert.Null(list.FindIndexOfClosestElementAboveOrEqual(6));
        Assert.Equal(1, list.FindIndexOfClosestElementBelowOrEqual(4));
        Assert.Null(list.FindIndexOfClosestElementBelowOrEqual(0));
        Assert.Equal(5, list.FindElement(5));
        Assert.Throws<NoSuchElementException>(() => list.FindClosestElementBelowOrEqual(0));
        Assert.Null(new List<int>().FindIndexOfClosestElementAboveOrEqual(1));

        // With keys 1 and 3, the greater-key search returns index 1 for 2, and uses −1 rather than
        // null when nothing is above. The lower-key search throws ArgumentNullException when
        // nothing is below.
        var sorted = new SortedList<float, float> { { 1, 10 }, { 3, 30 } };
        Assert.Equal(1, sorted.ClosestGreaterKeyIdx(2f));
        Assert.Equal(-1, sorted.ClosestGreaterKeyIdx(4f));
        Assert.Equal(1f, sorted.ClosestLowerKey(2f));
        Assert.Throws<ArgumentNullException>(() => sorted.ClosestLowerKey(0f));
    }

    [Fact]
    public void SplitsCutSequencesAndRecordsAreWritten()
    {
        var values = new[] { 1, 2, -1, 3, -1, -1, 4 };
        // Split keeps the runs that satisfy the predicate and drops the separators. The two
        // adjacent −1 values produce no empty group between 3 and 4.
        Assert.Equal(new[] { new[] { 1, 2 }, new[] { 3 }, new[] { 4 } }, values.Split(v => v > 0).Select(l => l.ToArray()));
        Assert.Equal(values.Split(v => v > 0), values.SplitToSequences(v => v > 0));
        // The first negative value is at index 2; null means no match.
        Assert.Equal(2, values.GetFirstIndexOf(v => v < 0));
        Assert.Null(values.GetFirstIndexOf(v => v > 10));
        // The matching element opens the second part; it does not close the first.
        var (before, after) = values.SplitAtFirst(v => v == 3);
        Assert.Equal(new[] { 1, 2, -1 }, before);
        Assert.Equal(3, after.First());
        // This overload tests neighbouring pairs, so breaks fall at 3→5 and 5→7, and the lone 5
        // forms no sequence of its own.
        Assert.Equal(new[] { new[] { 1, 2, 3 }, new[] { 7, 8 } }, new[] { 1, 2, 3, 5, 7, 8 }.SplitToSequences(((int a, int b) p) => p.b == p.a + 1).Select(l => l.ToArray()));

        string file = Path.GetTempFileName();
        // Each vector is written as one line, x and y separated by a tab.
        new[] { new Vector2(1.5f, 2), new Vector2(3, 4.25f) }.WriteInFile(file);
        Assert.Equal(new[] { "1.5\t2", "3\t4.25" }, File.ReadAllLines(file));
        File.Delete(file);
    }

    [Fact]
    public void SlidingAverageForgetsOldValuesAndItsSampleLogsEachChange()
    {
        // With a one-second window, 10 at t = 0 and 20 at t = 0.5 average 15. At t = 1.2 the first
        // value is over a second old and is dropped, leaving 20 and a count of 1. At t = 1.7 the
        // second value is dropped as well, and an empty average reads 0.
        EngineHost.Reset();
        var average = new SlidingAverage(1);
        average.AddValue(10, 0);
        average.AddValue(20, 0.5f);
        Assert.Equal(15, average.Average, 4);
        Run(1.2f);
        Assert.Equal(20, average.Average, 4);
        Assert.Equal(1, average.Count);
        Run(0.5f);
        Assert.Equal(0, average.Average);

        EngineHost.Reset();
        // The Test sample component is checked only through the log line it writes after 1.1 s.
        new GameObject("Sample").AddComponent<Test>();
        Run(1.1f);
        Assert.True(Logged("Log", "New average: 15(3 elements)."));
    }

    [Fact]
    public void EncryptionRoundTripsAndAWrongKeyFails()
    {
        // Accented letters and JSON quotes check that the text survives the byte encoding in both
        // directions.
        const string plain = "Élodie {\"a\": 1}";
        string secret = EncryptionHelper.Encrypt(plain, "key");
        Assert.Equal(plain, EncryptionHelper.Decrypt(secret, "key"));
        // A wrong key may throw CryptographicException or return other text. Either outcome
        // passes, provided the plain text is not recovered.
        string withWrongKey = null;
        try { withWrongKey = EncryptionHelper.Decrypt(secret, "other"); }
        catch (System.Security.Cryptography.CryptographicException) { }
        Assert.NotEqual(plain, withWrongKey);
    }

    [Fact]
    public void PatientsAndSessionsCompareByIdAndCopyTheirData()
    {
        // City takes part in equality, so the same name without a city compares unequal. Clone and
        // the copy constructor both keep equality and the hash.
        var info = new UserInformations("Martin", city: "Lyon");
        Assert.Equal(info, info.Clone());
        Assert.NotEqual(info, new UserInformations("Martin"));
        Assert.Equal(info.GetHashCode(), new UserInformations(info).GetHashCode());

        // Patient keeps its own copies, so adding "s2" and changing City afterwards does not reach
        // it.
        var sessions = new List<string> { "s1" };
        var patient = new Patient(info, sessionsID: sessions);
        sessions.Add("s2");
        info.City = "Paris";
        Assert.Single(patient.SessionsID);
        Assert.Equal("Lyon", patient.UserInformations.City);
        // A Clone compares equal, but a patient built with the copy constructor compares unequal.
        Assert.True(patient == patient.Clone());
        Assert.True(patient != new Patient(patient));
        Assert.Equal(patient.GetHashCode(), patient.Clone().GetHashCode());

        var values = new SettingsManager();
        // The session holds its own copy of the output values, so clearing the source parameters
        // afterwards leaves "50" in place.
        values.SessionParametersManager.ParameterManager.Parameters["MXE Avant"] = new SessionParameters.AParameter { Content = "50" };
        var session = new Session("LOS", outputValues: values);
        values.SessionParametersManager.ParameterManager.Parameters.Clear();
        Assert.Equal("50", session.OutputValues.SessionParametersManager.ParameterManager.Parameters["MXE Avant"].Content);
        Assert.Equal(session, session.Clone());
        Assert.NotEqual(session, new Session(session));
        // The clone with a new Comment is still found in a set holding the original, so Comment
        // affects neither the hash nor equality.
        var edited = session.Clone();
        edited.Comment = "edited";
        Assert.Contains(edited, new HashSet<Session> { session });
    }

    [Fact]
    public void RandomDrawerDrawsByWeight()
    {
        // A zero-weight item is never drawn, so all 20 draws are "always". The single-draw
        // overload returns one item.
        var drawn = RandomDrawer.Draw(new[] { ("never", 0f), ("always", 2f) }, 20);
        Assert.Equal(20, drawn.Count);
        Assert.All(drawn, item => Assert.Equal("always", item));
        Assert.Equal("b", RandomDrawer.Draw(new[] { ("a", 0f), ("b", 1f) }));
    }

    [Fact]
    public void VectorExtrasAndAngleUtilities()
    {
        // ProjectOnLine takes two points and ProjectOnLineDir takes a point and a direction. Both
        // drop (2,3) onto the x-axis at (2,0).
        AssertNear(new Vector2(2, 0), new Vector2(2, 3).ProjectOnLine(Vector2.zero, new Vector2(5, 0)));
        AssertNear(new Vector2(2, 0), new Vector2(2, 3).ProjectOnLineDir(Vector2.zero, new Vector2(1, 0)));
        Assert.Equal(90, new Vector2(-1, 0).AbsoluteAngleXZ(), 3);
        // XYtoXZ moves y into z, XYtoXY appends z = 0, and XZ and XY pick the matching pair back
        // out.
        AssertNear(new Vector3(1, 0, 2), new Vector2(1, 2).XYtoXZ());
        AssertNear(new Vector3(1, 2, 0), new Vector2(1, 2).XYtoXY());
        AssertNear(new Vector2(1, 3), new Vector3(1, 2, 3).XZ());
        AssertNear(new Vector2(1, 2), new Vector3(1, 2, 3).XY());

        // x² + 2x − 3 has the roots −3 and 1, returned in ascending order. x² + 2x + 1 has one
        // double root, returned once. x² + 1 has no real root.
        Assert.Equal(new[] { -3f, 1f }, LOSUtilities.SolveEquation(1, 2, -3));
        Assert.Single(LOSUtilities.SolveEquation(1, 2, 1));
        Assert.Empty(LOSUtilities.SolveEquation(1, 0, 1));
        // Angles wrap into one turn: −30 becomes 330 and 725 becomes 5.
        Assert.Equal(330, LOSUtilities.AbsoluteAngleDeg(-30));
        Assert.Equal(5f, LOSUtilities.AbsoluteAngleDeg(725f));
        // For this overload, the +x direction reads 360 rather than 0.
        Assert.Equal(360, new Vector3(1, 0, 0).AbsoluteAngleXZ(), 3);
        Assert.Equal(90, new Vector3(0, 1, 0).AbsoluteAngleXY(), 3);
        // Equal bounds give 0 instead of dividing by zero. Unclamped, (3 − 0)/(2 − 0) = 1.5 may
        // exceed 1.
        Assert.Equal(0, LOSUtilities.InverseLerpUnclamped(1, 1, 5));
        Assert.Equal(1.5f, LOSUtilities.InverseLerpUnclamped(0, 2, 3));
    }

    [Fact]
    public void VariablesReachEffortAndSpawnGeometry()
    {
        // Variables is static, so the fact resets it first; the expected values then do not depend
        // on earlier tests.
        ResetVariables();
        Assert.Equal(0.78125f, Variables.GetMaxReachableAt(315), 5);
        Variables.PatientCapability[0] = 4;
        Assert.Equal(2, Variables.MaximumPossibleEffortAt(0), 4);
        Variables.PatientCapability[0] = 8;
        AssertNear(new Vector2(0, -0.45f), Variables.GetSpawnPos(270));
        Variables.PatientEffort[0] = 0.4f;
        // With 0.4 at 0°, both the effort and the spawn percentage at 45° come out as the mean
        // written as (0.4 + 0.8) / 2, which is 0.6.
        Assert.Equal(0.6f, Variables.GetEffortAt(45), 4);
        Assert.Equal((0.4f + 0.8f) / 2, Variables.GetSpawnPercentageAt(45), 4);
        // Zero capability at 90° makes both the reachable point at 45° and the maximum effort at
        // 90° zero.
        Variables.PatientCapability[90] = 0;
        AssertNear(Vector2.zero, Variables.GetMaxReachablePos(45));
        Assert.Equal(0, Variables.MaximumPossibleEffortAt(90));
        // With no effort left in any of the four directions, the setup is reported as unusable.
        foreach (int degree in new[] { 0, 90, 180, 270 }) Variables.PatientEffort[degree] = 0;
        Assert.False(Variables.GetUsability());
    }
}
