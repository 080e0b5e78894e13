/*
 * Records the player's 2D position at most 30 times per second into a fixed buffer and draws that
 * path as a line around this object. When a drop spawns, it subscribes to the drop's taken and
 * missed events and notes the spawn time. A taken drop turns the buffered records into a result: a
 * reaction-time result in return-to-center mode, or exit count and collecting time otherwise. The
 * buffer and line are emptied after each taken or missed drop, on return to center, and when the
 * buffer fills.
 */
using System;
using UnityEngine;
using System.Linq;

[RequireComponent(typeof(LineRenderer))]
public class Recorder: MonoBehaviour
{
    private const int _recordsPerSecond = 30;
    private const int _maxRecordingTime = 300;
    /// <summary>
    /// 30 records per second for 300 seconds gives 9000 slots; the delay is 1/30, about 0.033 s.
    /// </summary>
    private const int _maxRecordsNumber = _recordsPerSecond * _maxRecordingTime;
    private const float _delayBetweenRecords = 1f / _recordsPerSecond;
    
    /// <summary>
    /// Only the first _availableIdx entries are valid; later slots keep stale records from before
    /// the last Clear.
    /// </summary>
    private LOS.Record[] _records = new LOS.Record[_maxRecordsNumber];

    /// <summary>
    /// Both the next write index and the count of valid records.
    /// </summary>
    private int _availableIdx = 0;

    private GameObject _goalDrop;
    private float _goalSpawnTime;

    private LineRenderer _lineRenderer;

    [SerializeField] private SphereCollider _centerCollider;

    private void Awake()
    {
        _lineRenderer = GetComponent<LineRenderer>();
    }

    private void Start()
    {
        Debug.LogWarning("Space between centers is currently tweaked to match test settings. Remove this later in LeanAngle function.");
    }

    private void Update()
    {
    }

    public void PlayerMoved(Vector2 position)
    {
        // Nothing is recorded while paused, so pause time leaves a gap in the path.
        if (Variables.GamePaused) { return; }

        var record = new LOS.Record
        {
            time = Time.timeSinceLevelLoad,
            position = position
        };

        // A full buffer is emptied and recording starts over, so the earlier path for the current
        // drop is lost.
        if (_availableIdx == _maxRecordsNumber)
        {
            Clear();
        }

        // The time gap is measured against the last stored record, not the last call: with a
        // record at 1.00 s, a call at 1.02 s is dropped and one at 1.04 s is kept. Stored times
        // therefore always increase.
        if (_availableIdx == 0 || record.time - _records[_availableIdx - 1].time >= _delayBetweenRecords)
        {
            Insert(record);
        }
    }

    public void PlayerReturnedToCenter()
    {
        Clear();
    }

    public void Clear()
    {
        _availableIdx = 0;

        _lineRenderer.positionCount = 0;
        _lineRenderer.SetPositions(new Vector3[0]);
    }

    private void Insert(in LOS.Record record)
    {
        // Post-increment writes at the old index, then makes the count include the new record.
        _records[_availableIdx++] = record;

        _lineRenderer.positionCount = _availableIdx;
        // The whole line is rebuilt from every valid record on each insert, so the cost grows with
        // the record count.
        _lineRenderer.SetPositions(_records.Take(_availableIdx).Select(r => Position2DTo3D(r.position)).ToArray());
        _lineRenderer.Simplify(0.01f);
    }

    //transforms the coordinates from LOS (X, Y) into world coordinates around this object.
    private Vector3 Position2DTo3D(Vector2 position2D)
    {
        // VR mode puts LOS Y on world Y, a vertical plane; otherwise it goes to world Z, a
        // horizontal plane. With DistanceFromCenter 2, (0.5, 0) lands 1 unit along X from this
        // object.
        if (Variables.VRMode)
            return new Vector3(transform.position.x + position2D.x * Variables.DistanceFromCenter, transform.position.y + position2D.y * Variables.DistanceFromCenter, transform.position.z);
        else
            return new Vector3(transform.position.x + position2D.x * Variables.DistanceFromCenter, transform.position.y, transform.position.z + position2D.y * Variables.DistanceFromCenter);
    }

    //the opposite  of Position2dTo3D.
    private Vector2 Position3DTo2D(Vector3 position3D)
    {
        if (Variables.VRMode)
            return new Vector2((position3D.x - transform.position.x) / Variables.DistanceFromCenter, (position3D.y - transform.position.y) / Variables.DistanceFromCenter);
        else
            return new Vector2((position3D.x - transform.position.x) / Variables.DistanceFromCenter, (position3D.z - transform.position.z) / Variables.DistanceFromCenter);
    }

    #region LOS Calculation

    /// <summary>
    /// Listeners are added to the given drop's events, so DropTaken or DropMissed later fires for
    /// this drop and clears the buffer.
    /// </summary>
    public void DropSpawned(GameObject drop)
    {
        _goalDrop = drop;
        var dropCpt = _goalDrop.GetComponent<Drop>();
        dropCpt.OnPlayerTaken.AddListener(DropTaken);
        dropCpt.OnPlayerMissed.AddListener(DropMissed);
        _goalSpawnTime = Time.timeSinceLevelLoad;
    }

    public void DropTaken()
    {
        Debug.Log("GoalDrop = " + (_goalDrop?.name ?? "null"));

        // Free mode is chosen when return-to-center mode is off.
        if (!Variables.ReturnToCenterMode)
        {
            ComputeAndSaveFreeModeResults();
        }
        else
        {
            ComputeAndSaveNormalModeResults();
        }

        // Clearing here makes the next drop's records start after this one was taken.
        _goalDrop = null;
        Clear();
    }

    public void DropMissed()
    {
        Debug.Log("Drop Missed");
        _goalDrop = null;
        Clear();
    }

    private void ComputeAndSaveNormalModeResults()
    {
        // The goal is passed as the drop's XY offset from the center collider, divided by
        // DistanceFromCenter into the same units as the recorded positions.
        LOS.Computer losComputer = new LOS.Computer(_records.Take(_availableIdx),
                                               _goalSpawnTime,
                                               (_goalDrop.transform.position - _centerCollider.transform.position).XY() / Variables.DistanceFromCenter,
                                               Variables.PatientHeight);

        var candidates = losComputer.ComputeReactionTimeCandidates();
        // A first candidate under 0.25 s is rejected: 0.2 saves nothing, 0.3 is set as the
        // reaction time and its result is stored.
        if (candidates.Count == 0 || candidates.First() < 0.25f)
        {
            Debug.Log("Correct reaction time not found.");
        }
        else
        {
            losComputer.SetReactionTime(candidates.First());
            var result = losComputer.result;
            Variables.AddResult(result);
            Debug.Log(result);
        }
    }

    private void ComputeAndSaveFreeModeResults()
    {
        var result = new FreeModeResult() { ExitsCount = 0, CollectingTime = 0 };

        var goalOffset = (_goalDrop.transform.position - _centerCollider.transform.position).XY() / Variables.DistanceFromCenter;
        // The circle radius is the collider radius times the world X scale, divided by
        // DistanceFromCenter like the offset.
        var dropCollider = new Circle2D(goalOffset, _goalDrop.GetComponent<SphereCollider>().radius * _goalDrop.transform.lossyScale.x / Variables.DistanceFromCenter);

        // Records are stored in increasing time order, so skipping the leading pre-spawn records
        // leaves only those after the spawn.
        var recordsAfterSpawn = _records.Take(_availableIdx).SkipWhile(record => record.time < _goalSpawnTime);
        if (recordsAfterSpawn.Count() == 0)
        {
            Debug.LogError("No record (after spawn) found.");
            return;
        }
        var lastProcessedRecord = recordsAfterSpawn.First();

        // Each step compares a record with the previous one: an inside-to-outside change counts
        // one exit, and an interval with both ends outside adds its length to the collecting time.
        // Outside at 1.0 s and 1.1 s adds 0.1 s; if the next record at 1.2 s is inside, that
        // interval adds nothing.
        bool lastInside = dropCollider.Contains(lastProcessedRecord.position);
        foreach (var record in recordsAfterSpawn.Skip(1))
        {
            bool currentInside = dropCollider.Contains(record.position);
            if (lastInside && !currentInside) //went outside the circle
            {
                result.ExitsCount++;
            }
            if (!lastInside && !currentInside) //collecting time
            {
                result.CollectingTime += record.time - lastProcessedRecord.time;
            }

            lastInside = currentInside;
            lastProcessedRecord = record;
        }

        Debug.Log(result + ((" first: " + recordsAfterSpawn.First().ToString() + ", last: " + recordsAfterSpawn.Last().ToString() + ", goal spawn time: " + _goalSpawnTime.ToString("F2")) + "s"));

        // The free-mode result is stored only after every record after the spawn has been walked.
        Variables.AddFreeModeResult(result);
    }
    #endregion
}
