namespace LOS
{
    /// <summary>
    /// The LOS measures of one movement toward a goal. Excursions and directional control are
    /// ratios, 1 being 100 %.
    /// </summary>
    public class Result
    {
        /// <summary>Seconds from the goal's appearance to the start of the movement.</summary>
        public float? reactionTime;
        /// <summary>Degrees per second over the primary movement.</summary>
        public float meanVelocity;
        public float endExcursion;
        public float maxExcursion;
        public float directionalControl;
        public bool isFullyUsable;

        public override string ToString()
        {
            return $"{{ ReactionTime = {reactionTime:F2}s, MeanVelocity = {meanVelocity:F2}°/s, EndExcursion = {endExcursion:P0}, MaxExcursion = {maxExcursion:P0}, DirectionalControl = {directionalControl:P0}, FullyUsable = {isFullyUsable} }}";
        }
    }
}
