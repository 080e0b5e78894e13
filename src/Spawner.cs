/*
 * Spawns one drop at a time around this object and draws the patient's reachable and work outlines
 * as world and UI lines. Controller and drop events start a delayed coroutine, which waits out any
 * pause, skips if a drop that is not disappearing exists, draws an angle, places and configures
 * the drop, then invokes OnSpawn. Angles are drawn in sequence, at random among 45° steps, or at
 * random among axes with jitter. All three read and update _lastDrawnAngle, to step the sequence
 * or to avoid repeating an angle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI.Extensions;

public class Spawner : MonoBehaviour
{
    /// <summary>
    /// OnValidate keeps y at least x.
    /// </summary>
    [Tooltip("The delay in seconds for a drop to appear once another has been taken. X is minimum, Y is maximum")]
    [SerializeField]
    private Vector2 _delayBetweenSpawn = new Vector2(1, 3);

    [Header("Game related")]
    [SerializeField]
    [Tooltip("Called when a new spawn appears, parameter is the newly spawned drop.")]
    private UnityEventGameObject OnSpawn;
    [SerializeField]
    [Tooltip("The bonus prefab")]
    private Drop _dropPrefab;
    [SerializeField]
    [Tooltip("Line renderer to show patient capability")]
    private LineRenderer _maxReachableLines;
    [SerializeField]
    [Tooltip("Line renderer to show work needed in this session")]
    private LineRenderer _workLines;

    [SerializeField] private Recorder _recorder;

    [Header("UI related")]
    [SerializeField]
    [Tooltip("UI Line renderer to show patient capability")]
    private UILineRenderer _maxReachableLinesUI;
    [SerializeField]
    [Tooltip("UI Line renderer to show work needed in this session")]
    private UILineRenderer _workLinesUI;

    /// <summary>
    /// Null until the first angle is drawn.
    /// </summary>
    private int? _lastDrawnAngle = null;

    void Start()
    {
        // Draws both outlines once, before any settings change calls these again.
        PatientCapabilityChanged();
        PatientWorkChanged();
    }

    private GameObject SpawnXY(int angle)
    {
        // The angle's LOS position is scaled by DistanceFromCenter and offset from this object.
        var innerPos = Vector2Extras.XYtoXY(Variables.GetSpawnPos(angle)) * Variables.DistanceFromCenter + transform.position;
        // Random roll about X, with fixed Y and Z angles.
        var spawnRotation = Quaternion.Euler(UnityEngine.Random.Range(0f, 360f), -90f, 90f);
        return Instantiate(_dropPrefab.gameObject, innerPos, spawnRotation);
    }

    //called by contollers' events
    public void PlatformReady()
    {
        if (!Variables.GamePaused)
        {
            SpawnWithDelay(1f);
            _recorder?.Clear();
        }
    }

    //called by contollers' events
    public void GamePausedChanged(bool paused)
    {
        if (!paused)
        {
            // Unpausing spawns only when platforms are ready and no Drop-tagged object exists, so
            // an existing drop is not doubled.
            if (Variables.PlatformsAreReady && GameObject.FindGameObjectWithTag("Drop") == null)
            {
                SpawnWithDelay(1f);
                _recorder?.Clear();
            }
        }
    }

    //called by drops' events
    public void Spawn()
    {
        // The float range includes both ends: with (1, 3), any delay from 1 to 3 s.
        SpawnWithDelay(UnityEngine.Random.Range(_delayBetweenSpawn.x, _delayBetweenSpawn.y));
    }

    public void SpawnWithDelay(float delay)
    {
        StartCoroutine(SpawnCoroutine(delay));
    }

    IEnumerator SpawnCoroutine(float delay)
    {
        // The full delay is waited at least once and again for as long as the game is paused; a 2
        // s delay during a 3 s pause waits at least 4 s.
        do
        {
            yield return new WaitForSeconds(delay);
        }
        while (Variables.GamePaused);

        // Drops that are fading out do not block a new spawn.
        if (GameObject.FindGameObjectsWithTag("Drop").Where(drop => !drop.GetComponent<Drop>().IsDisappearing).Count() > 0)
        {
            Debug.Log("A drop is already there, the spawn request will be ignored");
            yield break;
        }

        int randomAngle = 0;
        bool retryDelayed = false;

        try
        {
            randomAngle = DrawAngle();
        }
        catch(NotPossibleException)
        {
            Debug.LogWarning("The settings does not allow a correct spawn angle, trying later.");
            // A zero delay becomes 1 s, so a retry does not fire again on the next frame.
            StartCoroutine(SpawnCoroutine(delay == 0f ? 1f : delay));
            retryDelayed = true;
        }

        // Once a retry is scheduled, this coroutine ends without spawning.
        if (retryDelayed) { yield break; }

        var drop = SpawnXY(randomAngle);

        var dropScript = drop.GetComponent<Drop>();
        // ObjectiveSize is a percentage: 100 gives a scale of 1.
        dropScript.Scale(Variables.ObjectiveSize / 100f);
        dropScript.OnPlayerMissed.AddListener(PlayerMissed);
        dropScript.OnPlayerTaken.AddListener(PlayerTaken);
        dropScript.TimeUnpop = Variables.DisappearanceDelay;

        OnSpawn.Invoke(drop);
    }

    int DrawAngle()
    {
        // Random order uses 45° steps when LOSSteps is set, otherwise axes with jitter; any other
        // order is sequential.
        if (Variables.ObjectiveOrder == ObjectiveOrders.Random)
        {
            if (Variables.LOSSteps)
            {
                return DrawRandomLOSAngle();
            }
            else
            {
                return DrawRandomAngle();
            }
        }
        else
        {
            return DrawSequentialAngle();
        }
    }

    int DrawSequentialAngle()
    {
        int kept;
        // The sequence restarts at 90 when nothing has been drawn or the previous angle is not a
        // 45° step, such as a jittered 97.
        if (_lastDrawnAngle == null || _lastDrawnAngle % 45 != 0)
        {
            kept = 90;
        }
        else
        {
            if (Variables.ObjectiveOrder == ObjectiveOrders.AntiClockwise)
            {
                // Each call steps 45° from the previous angle: anticlockwise 90 gives 45,
                // otherwise 135.
                kept = LOSUtilities.AbsoluteAngleDeg(_lastDrawnAngle.Value - 45);
            }
            else
            {
                kept = LOSUtilities.AbsoluteAngleDeg(_lastDrawnAngle.Value + 45);
            }
        }
        _lastDrawnAngle = kept;
        return kept;
    }

    int DrawRandomLOSAngle()
    {
        IEnumerable<int> possibleAngles = new List<int>();

        var angleSpawnPercentages = new Dictionary<int, float>();
        // Percentages for the eight 45° steps, looked up again for each candidate and its
        // neighbours.
        for (int i = 0; i < 360; i += 45)
            angleSpawnPercentages.Add(i, Variables.GetSpawnPercentageAt(i));

        for (int possibleAngle = 0; possibleAngle < 360; possibleAngle += 45)
        {
            if (angleSpawnPercentages[possibleAngle] > Mathf.Epsilon)
            {
                // An axis angle is kept when its percentage is positive. A diagonal also needs
                // both neighbouring axes positive: 45 is kept only if 0 and 90 are positive too.
                if (possibleAngle % 90 == 0) //steps at 0 90 180 270
                {
                    possibleAngles = possibleAngles.Append(possibleAngle);
                }
                else //steps at 45 135 etc.
                {
                    var beforeAngle = LOSUtilities.AbsoluteAngleDeg(possibleAngle - 45);
                    var afterAngle = LOSUtilities.AbsoluteAngleDeg(possibleAngle + 45);
                    if (angleSpawnPercentages[beforeAngle] > Mathf.Epsilon && angleSpawnPercentages[afterAngle] > Mathf.Epsilon) //both are no null
                    {
                        possibleAngles = possibleAngles.Append(possibleAngle);
                    }
                }
            }
        }

        if (possibleAngles.Count() == 0)
        {
            throw new NotPossibleException();
        }

        // The previous angle is removed only when another remains, so a single allowed angle can
        // repeat.
        if (possibleAngles.Count() > 1 && _lastDrawnAngle != null)
        {
            possibleAngles = possibleAngles.Where(anAngle => anAngle != _lastDrawnAngle.Value);
        }

        // The int range excludes its maximum, so the index runs from 0 to Count - 1.
        var kept = possibleAngles.ElementAt(UnityEngine.Random.Range(0, possibleAngles.Count()));
        _lastDrawnAngle = kept;

        return kept;
    }

    int DrawRandomAngle()
    {
        var possibleAngles = new List<int>();
        for (int possibleAngle = 0; possibleAngle < 360; possibleAngle += 90)
        {
            possibleAngles.Add(possibleAngle);
        }
        // Only the four axis angles with a positive percentage remain.
        possibleAngles = new List<int>(possibleAngles.Where(angle => Variables.GetSpawnPercentageAt(angle) > Mathf.Epsilon));

        if (possibleAngles.Count() == 0)
        {
            throw new NotPossibleException("No possible angle exists to be spawned.");
        }

        if (possibleAngles.Count() > 1 && _lastDrawnAngle != null)
        {
            possibleAngles = new List<int>(possibleAngles.Where(angle => angle != _lastDrawnAngle));
        }

        var kept = possibleAngles.ElementAt(UnityEngine.Random.Range(0, possibleAngles.Count()));
        var previousAngle = _lastDrawnAngle;
        _lastDrawnAngle = kept;

        var otherAngle1 = LOSUtilities.AbsoluteAngleDeg(kept - 90);
        var otherAngle2 = LOSUtilities.AbsoluteAngleDeg(kept + 90);

        // Jitter may reach 45° toward a neighbouring axis only if that axis has a non-zero
        // percentage.
        var minOffset = Variables.GetSpawnPercentageAt(otherAngle1) == 0 ? 0 : -45;
        var maxOffset = Variables.GetSpawnPercentageAt(otherAngle2) == 0 ? 0 : 45;
        if (_lastDrawnAngle != null)
        {
            // No jitter is applied toward the axis drawn the time before.
            if (otherAngle1 == previousAngle) { minOffset = 0; }
            else if (otherAngle2 == previousAngle) { maxOffset = 0; }

            // A neighbour whose percentage is non-zero but below epsilon limits jitter toward it
            // to 5°.
            if (minOffset != 0 && Variables.GetSpawnPercentageAt(otherAngle1) < Mathf.Epsilon) { minOffset = -5; }
            if (maxOffset != 0 && Variables.GetSpawnPercentageAt(otherAngle2) < Mathf.Epsilon) { maxOffset = 5; }
        }

        // The +1 makes maxOffset reachable, since the int range excludes its maximum; -45 and 0
        // give offsets from -45 to 0.
        var offset = UnityEngine.Random.Range(minOffset, maxOffset + 1);

        // Kept 90 with offset -20 returns 70.
        return LOSUtilities.AbsoluteAngleDeg(kept + offset);
    }

    void PlayerMissed()
    {
        ++Variables.updater.DropMissed;
        if (!Variables.ReturnToCenterMode)
        {
            // Only in free mode does a miss start the next spawn from here.
            Spawn();
        }
    }

    void PlayerTaken()
    {
        ++Variables.updater.DropTaken;
    }

    static void UpdateLineRenderer(LineRenderer lineRenderer, Vector2[] positions)
    {
        lineRenderer.positionCount = positions.Length;
        Vector3[] positions3;
        // VR mode draws in the vertical XY plane, otherwise in the horizontal XZ plane, without
        // this object's offset.
        if (Variables.VRMode)
        {
            positions3 = positions.Select(pos => new Vector3(pos.x, pos.y, 0)).ToArray();
        }
        else
        {
            positions3 = positions.Select(pos => new Vector3(pos.x, 0, pos.y)).ToArray();
        }

        lineRenderer.SetPositions(positions3);
    }

    static void UpdateUILineRenderer(UILineRenderer lineRenderer, Vector2[] positions)
    {
        // Maps coordinates from -D..D into 0..1: with D = 2, (2, -2) becomes (4, 0) * 0.25 = (1,
        // 0).
        Vector2 offset = new Vector2(Variables.DistanceFromCenter, Variables.DistanceFromCenter);
        float factor = 1 / (2 * Variables.DistanceFromCenter);
        lineRenderer.Points = positions.Select(pos => (pos + offset) * factor).ToArray();
    }

    public void PatientCapabilityChanged()
    {
        // 361 points: one per degree plus a closing copy of the first.
        Vector2[] positions = new Vector2[361];
        for (int angle = 0; angle < 360; ++angle)
        {
            Vector2 pos = Variables.GetMaxReachablePos(angle);
            positions[angle] = pos * Variables.DistanceFromCenter;
        }

        //link first and last together
        positions[360] = positions[0];

        if (_maxReachableLines) { UpdateLineRenderer(_maxReachableLines, positions); }
        if (_maxReachableLinesUI) { UpdateUILineRenderer(_maxReachableLinesUI, positions); }
    }

    public void PatientWorkChanged()
    {
        Vector2[] positions = new Vector2[361];
        for (int angle = 0; angle < 360; ++angle)
        {
            Vector2 pos = Variables.GetSpawnPos(angle);
            positions[angle] = pos * Variables.DistanceFromCenter;
        }

        //link first and last together
        positions[360] = positions[0];

        if (_workLines) { UpdateLineRenderer(_workLines, positions); }
        if (_workLinesUI) { UpdateUILineRenderer(_workLinesUI, positions); }
    }

    public void ObjectiveSizeChanged(float newValue)
    {
        // Existing drops are rescaled at once; newValue is a percentage like ObjectiveSize.
        var drops = GameObject.FindGameObjectsWithTag("Drop").Select(go => go.GetComponent<Drop>());
        foreach (var drop in drops)
        {
            drop.Scale(newValue / 100);
        }
    }

    //used to avoid errors
    void OnValidate()
    {
        // Keeps the maximum delay from falling below the minimum.
        if (_delayBetweenSpawn.y < _delayBetweenSpawn.x)
        {
            _delayBetweenSpawn.y = _delayBetweenSpawn.x;
        }
    }
}
