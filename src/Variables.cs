/*
 * Holds the game's settings, patient parameters and recorded results as global static state, and
 * derives per-angle reach, effort and spawn positions from values stored only at 0, 90, 180 and
 * 270 degrees. Changes made through the result methods and the ReturnToCenterMode and
 * UsableResultsNumber setters notify the registered VariablesUpdater, if one is set; plain fields
 * change silently. Angle queries normalize reach by TheoryMaxOfMaxCapability, so with the default
 * tables a reach of 8 maps to 1.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

public static class Variables
{
    public static bool LOSStepsToggleCache = false;
    public static float? FrontEffortSliderCache = null;
    public static float? RightEffortSliderCache = null;
    public static float? BackEffortSliderCache = null;
    public static float? LeftEffortSliderCache = null;

    private static int _usableResultsNumber = 0;
    public static int UsableResultsNumber {
        get { return _usableResultsNumber; }
        // Raises UsableResultsNumberChanged only when the count actually changes, so a recount
        // with the same result stays silent.
        private set {
            if (value == _usableResultsNumber)
            {
                return;
            }

            _usableResultsNumber = value;
            updater?.UsableResultsNumberChanged();
        }
    }

    public static int PickupNumberGoal = 10;

    public static float session_duration = 0;
    public static bool GamePaused = true;

    public static bool VRMode = false;
    public static bool Menu = true;
    public static bool PlatformsAreReady = false;

    public static VariablesUpdater updater = null;

    public static float DisappearanceDelay = 10f;

    public static int DropTaken = 0;
    public static int DropMissed = 0;
    public static int DropTotal {
        get { return DropTaken + DropMissed; }
    }

    static List<FreeModeResult> _freeModeResults = new List<FreeModeResult>();
    public static void AddFreeModeResult(FreeModeResult result) {
        _freeModeResults.Add(result);
        FreeModeResultsChanged();
    }

    public static void ClearFreeModeResults() {
        _freeModeResults.Clear();
        FreeModeResultsChanged();
    }

    public static ReadOnlyCollection<FreeModeResult> GetFreeModeResults() {
        return _freeModeResults.AsReadOnly();
    }

    /// <summary>
    /// The usable count is recomputed from the LOS results list, then logged and broadcast.
    /// </summary>
    private static void FreeModeResultsChanged() {
        UsableResultsNumber = GetFullyUsableResults().Count;
        Debug.Log("usable results number: " + UsableResultsNumber);
        updater?.FreeModeResultsChanged();
    }

    static List<LOS.Result> _results = new List<LOS.Result>();
    public static void AddResult(LOS.Result result) {
        _results.Add(result);
        ResultsChanged();
    }

    public static void ClearResults() {
        _results.Clear();
        ResultsChanged();
    }

    /// <summary>
    /// AsReadOnly wraps the live list, so later adds and clears show through the returned
    /// collection.
    /// </summary>
    public static ReadOnlyCollection<LOS.Result> GetResults() {
        return _results.AsReadOnly();
    }

    /// <summary>
    /// Recounting first makes UsableResultsNumberChanged listeners fire before ResultsChanged
    /// listeners.
    /// </summary>
    private static void ResultsChanged() {
        UsableResultsNumber = GetFullyUsableResults().Count;
        updater?.ResultsChanged();
    }

    static bool _returnToCenterMode = true;
    public static bool ReturnToCenterMode {
        get { return _returnToCenterMode; }
        set {
            if (_returnToCenterMode == value)
            {
                return;
            }

            _returnToCenterMode = value;
            updater?.FreeModeChanged();
        }
    }

    public static float DistanceFromCenter = 3f;

    /// <summary>
    /// Keys are degrees; the angle helpers look up only these four keys, wrapping 360 back to 0.
    /// </summary>
    public static Dictionary<int, float> PatientCapability = new Dictionary<int, float>
    {
        { 0, 8f },
        { 90, 8f },
        { 180, 8f },
        { 270, 4.5f },
    };

    public static Dictionary<int, float> PatientEffort = new Dictionary<int, float>
    {
        { 0, 0.8f },
        { 90, 0.8f },
        { 180, 0.8f },
        { 270, 0.8f },
    };

    public static float PatientGlobalEffort = 1f;

    public static int PatientHeight = 180;

    public static Dictionary<int, float> TheoryMaxCapability = new Dictionary<int, float>
    {
        { 0, 8f },
        { 90, 8f },
        { 180, 8f },
        { 270, 4.5f },
    };
    /// <summary>
    /// Computed once at class initialization (8 with the defaults); later edits to
    /// TheoryMaxCapability do not update it.
    /// </summary>
    public static float TheoryMaxOfMaxCapability = TheoryMaxCapability.Values.Max();

    public static float HoldDuration = 1f;
    public static bool LOSSteps = true;
    public static float ObjectiveSize = 100;
    public static ObjectiveOrders ObjectiveOrder = ObjectiveOrders.Random;

    public static int PresetIndex = 0;

    public static bool FlexibleSupport = false;


    /// <summary>
    /// Returns reach normalized by TheoryMaxOfMaxCapability, interpolating linearly between the two
    /// neighbouring axes. Example: 300° gives start 270, end 360 (read as 0), fraction 1/3,
    /// Lerp(4.5, 8) ≈ 5.67, divided by 8 ≈ 0.71. Only keys 0 to 270 exist, so degrees is expected
    /// to be non-negative.
    /// </summary>
    public static float GetMaxReachableAt(int degrees) {
        degrees %= 360;
        float maxReachable;
        if (degrees % 90 == 0) { maxReachable = PatientCapability[degrees]; }
        else {
            int start = Mathf.FloorToInt(degrees / 90f) * 90;
            int end = Mathf.CeilToInt(degrees / 90f) * 90;
            float percentage = Mathf.InverseLerp(start, end, degrees);
            maxReachable = Mathf.Lerp(PatientCapability[start], PatientCapability[end % 360], percentage);
        }
        return maxReachable / TheoryMaxOfMaxCapability;
    }

    /// <summary>
    /// Unlike GetMaxReachableAt, off-axis positions lie on an axis-aligned ellipse through the two
    /// neighbouring axis reaches rather than on a linear blend.
    /// </summary>
    public static Vector2 GetMaxReachablePos(int degrees) {
        degrees %= 360;

        float rad = degrees * Mathf.Deg2Rad;
        if (degrees % 90 == 0)
        {
            return new Vector2(Mathf.Cos(rad), Mathf.Sin(rad))*(PatientCapability[degrees] / TheoryMaxOfMaxCapability);
        }
        else
        {
            int start = Mathf.FloorToInt(degrees / 90f) * 90;
            int end = Mathf.CeilToInt(degrees / 90f) * 90;
            Ellipse2D ellipse;
            // The 0/180 neighbour's reach is passed first and the 90/270 neighbour's second,
            // whichever of start and end it is: 45° uses 0 then 90, 135° uses 180 then 90.
            if (start%180==0)
            {
                ellipse = new Ellipse2D(new Vector2(0, 0), PatientCapability[start % 360] / TheoryMaxOfMaxCapability, PatientCapability[end % 360] / TheoryMaxOfMaxCapability);
            }
            else
            {
                ellipse = new Ellipse2D(new Vector2(0, 0), PatientCapability[end % 360] / TheoryMaxOfMaxCapability, PatientCapability[start % 360] / TheoryMaxOfMaxCapability);
            }

            // The segment runs 100 units from the origin along the angle, far past an ellipse with
            // normalized radii, and the first intersection point it yields is returned.
            Segment semiDroite = Segment.WithPoints(new Vector2(0, 0), new Vector2(Mathf.Cos(rad), Mathf.Sin(rad)) * 100);
            // A zero radius yields the origin instead of intersecting a degenerate ellipse.
            if (ellipse.xAxis == 0 || ellipse.yAxis == 0) { return new Vector2(0, 0); }
            return ellipse.IntersectionsWithSegment(semiDroite).points[0];

        }
    }


    /// <summary>
    /// Same linear interpolation as GetMaxReachableAt, but on raw effort with no normalization.
    /// </summary>
    public static float GetEffortAt(int degrees) {
        degrees %= 360;
        float effort;
        if (degrees % 90 == 0) { effort = PatientEffort[degrees]; }
        else {
            int start = Mathf.FloorToInt(degrees / 90f) * 90;
            int end = Mathf.CeilToInt(degrees / 90f) * 90;
            float percentage = Mathf.InverseLerp(start, end, degrees);
            effort = Mathf.Lerp(PatientEffort[start], PatientEffort[end % 360], percentage);
        }
        return effort;
    }

    /// <summary>
    /// Reciprocal of normalized reach, the effort that would place the spawn at full theoretical
    /// reach: a reach of 0.5 gives 2. Zero reach returns 0 rather than dividing by zero.
    /// </summary>
    public static float MaximumPossibleEffortAt(int degrees) {
        float capability = GetMaxReachableAt(degrees);
        if (capability == 0) { return 0; }
        return 1.0f / capability;
    }

    /// <summary>
    /// On an axis this is normalized reach times effort (0° by default: 1 × 0.8 = 0.8); between
    /// axes it lerps the two axis products, so the recursion goes only one level deep.
    /// </summary>
    public static float GetSpawnPercentageAt(int degrees) {
        degrees %= 360;
        float spawnPercentage;
        if (degrees % 90 == 0) { spawnPercentage = GetMaxReachableAt(degrees) * GetEffortAt(degrees); }
        else {
            int start = Mathf.FloorToInt(degrees / 90f) * 90;
            int end = Mathf.CeilToInt(degrees / 90f) * 90;
            float percentage = Mathf.InverseLerp(start, end, degrees);
            spawnPercentage = Mathf.Lerp(GetSpawnPercentageAt(start), GetSpawnPercentageAt(end % 360), percentage);
        }
        return spawnPercentage;
    }

    public static Vector2 GetSpawnPos(int degrees) {
        degrees %= 360;

        float rad = degrees * Mathf.Deg2Rad;
        if (degrees % 90 == 0)
        {
            // Axis position is the unit direction scaled by effort and normalized reach, so 90° by
            // default gives about (0, 0.8).
            return new Vector2(Mathf.Cos(rad), Mathf.Sin(rad)) * PatientEffort[degrees] * (PatientCapability[degrees] / TheoryMaxOfMaxCapability);
        }
        else
        {
            int start = Mathf.FloorToInt(degrees / 90f) * 90;
            int end = Mathf.CeilToInt(degrees / 90f) * 90;
            Ellipse2D ellipse;
            if (start % 180 == 0)
            {
                // This is the same ellipse as GetMaxReachablePos, with each radius also scaled by
                // that direction's effort.
                ellipse = new Ellipse2D(new Vector2(0, 0), PatientEffort[start % 360] * PatientCapability[start % 360] / TheoryMaxOfMaxCapability, PatientEffort[end % 360] * PatientCapability[end % 360] / TheoryMaxOfMaxCapability);
            }
            else
            {
                ellipse = new Ellipse2D(new Vector2(0, 0), PatientEffort[end % 360] * PatientCapability[end % 360] / TheoryMaxOfMaxCapability, PatientEffort[start % 360] * PatientCapability[start % 360] / TheoryMaxOfMaxCapability);
            }

            Segment semiDroite = Segment.WithPoints(new Vector2(0, 0), new Vector2(Mathf.Cos(rad), Mathf.Sin(rad)) * 100);
            if (ellipse.xAxis == 0 || ellipse.yAxis == 0) { return new Vector2(0, 0); }
            return ellipse.IntersectionsWithSegment(semiDroite).points[0];

        }
    }

    /// <summary>
    /// Filters on isFullyUsable and also drops the result at index 0 of the list, whatever its
    /// usability.
    /// </summary>
    public static List<LOS.Result> GetFullyUsableResults() {
        return _results.Where((result, index) => result.isFullyUsable && index > 0).ToList();
    }

    /// <summary>
    /// Averages each metric over GetFullyUsableResults; with no usable results the count is 0 and
    /// every field becomes NaN from 0/0.
    /// </summary>
    public static LOS.Result GetMeanOfUsableResults() {
        LOS.Result meanResult = new LOS.Result { directionalControl = 0, maxExcursion = 0, endExcursion = 0, meanVelocity = 0, reactionTime = 0 };
        var fullyUsableResults = GetFullyUsableResults();
        foreach (var result in fullyUsableResults)
        {
            meanResult.directionalControl += result.directionalControl;
            meanResult.maxExcursion += result.maxExcursion;
            meanResult.endExcursion += result.endExcursion;
            meanResult.meanVelocity += result.meanVelocity;
            meanResult.reactionTime += result.reactionTime;
        }
        float count = fullyUsableResults.Count;
        meanResult.directionalControl /= count;
        meanResult.maxExcursion /= count;
        meanResult.endExcursion /= count;
        meanResult.meanVelocity /= count;
        meanResult.reactionTime /= count;
        return meanResult;
    }

    /// <summary>
    /// Writes the backing field and clears the list directly, so no updater events fire; free-mode
    /// results, settings and patient values are left as they are.
    /// </summary>
    public static void ResetGame() {
        _usableResultsNumber = 0;
        DropTaken = 0;
        DropMissed = 0;
        _results.Clear();
        PlatformsAreReady = false;
    }
    /// <summary>
    /// True when at least one axis direction has a spawn percentage above Mathf.Epsilon; all four
    /// at zero means unusable.
    /// </summary>
    public static bool GetUsability() {
        return !new int[] { 0, 90, 180, 270 }.Select(degree => GetSpawnPercentageAt(degree)).All(spawnPercentage => spawnPercentage <= Mathf.Epsilon);
    }
}
