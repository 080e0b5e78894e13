using UnityEngine;

namespace LOS
{
    /// <summary>
    /// One sample of the patient's lean.
    /// </summary>
    public struct Record
    {
        /// <summary>Seconds since the level loaded.</summary>
        public float time;
        /// <summary>The lean in LOS units.</summary>
        public Vector2 position;

        public override string ToString()
        {
            return $"{{ time = {time:F2}s, position = {position} }}";
        }
    }
}
