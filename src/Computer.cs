using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LOS
{
    /// <summary>
    /// Computes the LOS measures of a movement toward a goal from the records of the patient's lean.
    /// Positions and the goal are in LOS units from the centre; only the records from the goal's
    /// appearance on are looked at.
    /// </summary>
    public class Computer
    {
        /// <summary>
        /// Speed along the goal direction, in LOS units per second, above which the patient is
        /// moving toward the goal.
        /// </summary>
        private const float _speedThreshold = 0.1f;

        private readonly List<Record> _records;
        private readonly float _goalSpawnTime;
        private readonly Vector2 _goalPosition;

        /// <summary>
        /// The measures, filled by SetReactionTime.
        /// </summary>
        public Result result { get; private set; } = new Result();

        public Computer(IEnumerable<Record> records, float goalSpawnTime, Vector2 goalPosition, int patientHeight)
        {
            _records = records.Where(record => record.time >= goalSpawnTime).ToList();
            _goalSpawnTime = goalSpawnTime;
            _goalPosition = goalPosition;
        }

        private float SpeedTowardGoal(int index)
        {
            Vector2 step = _records[index].position - _records[index - 1].position;
            return Vector2.Dot(step, _goalPosition.normalized) / (_records[index].time - _records[index - 1].time);
        }

        /// <summary>
        /// The delays after the goal's appearance, ascending, at which a movement toward the goal
        /// starts: the speed along the goal's direction rises above the threshold after being below
        /// it.
        /// </summary>
        public List<float> ComputeReactionTimeCandidates()
        {
            var candidates = new List<float>();
            bool wasMoving = false;
            for (int i = 1; i < _records.Count; i++)
            {
                bool moving = SpeedTowardGoal(i) > _speedThreshold;
                if (moving && !wasMoving)
                {
                    candidates.Add(_records[i - 1].time - _goalSpawnTime);
                }
                wasMoving = moving;
            }
            return candidates;
        }

        /// <summary>
        /// Fills result for a movement starting reactionTime after the goal's appearance. The
        /// primary movement lasts until the speed toward the goal falls back below the threshold.
        /// </summary>
        public void SetReactionTime(float reactionTime)
        {
            int first = _records.FindIndex(record => record.time >= _goalSpawnTime + reactionTime - 1e-4f);
            int last = first;
            while (first >= 0 && last + 1 < _records.Count && SpeedTowardGoal(last + 1) > _speedThreshold)
            {
                last++;
            }
            List<Record> movement = first < 0 ? new List<Record>() : _records.GetRange(first, last - first + 1);

            Vector2 direction = _goalPosition.normalized;
            float goalDistance = _goalPosition.magnitude;
            float along = 0, across = 0, pathLength = 0;
            for (int i = 1; i < movement.Count; i++)
            {
                Vector2 step = movement[i].position - movement[i - 1].position;
                along += Vector2.Dot(step, direction);
                across += Mathf.Abs(step.x * direction.y - step.y * direction.x);
                pathLength += step.magnitude;
            }
            float duration = movement.Count > 0 ? movement.Last().time - movement.First().time : 0;

            result = new Result
            {
                reactionTime = reactionTime,
                endExcursion = movement.Count > 0 ? Vector2.Dot(movement.Last().position, direction) / goalDistance : 0,
                maxExcursion = _records.Count > 0 ? _records.Max(record => Vector2.Dot(record.position, direction)) / goalDistance : 0,
                meanVelocity = duration > 0 ? pathLength * Variables.TheoryMaxOfMaxCapability / duration : 0,
                directionalControl = along > 0 ? (along - across) / along : 0,
                isFullyUsable = movement.Count >= 2 && duration > 0 && along > 0,
            };
        }
    }
}
