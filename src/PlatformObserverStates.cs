using UnityEngine;

/// <summary>
/// The states PlatformObserver goes through: waiting for the platforms' start-up shake, waiting a
/// moment after it, then ready.
/// </summary>
static class PlatformObserverStates
{
    /// <summary>
    /// Reads the platform position each frame until its squared magnitude reaches the expected
    /// shake.
    /// </summary>
    public class WaitingForShake : State<PlatformObserver>
    {
        public WaitingForShake(PlatformObserver instance) : base(instance) { }

        public override State<PlatformObserver> Execute()
        {
            Vector2 position = LOS.PlatformInputHandler.GetFinalPosition(Variables.PatientHeight);
            if (position.sqrMagnitude >= Instance.WaitedShakeSqrMagnitude)
            {
                return new WaitingAfterShake(Instance);
            }
            return this;
        }
    }

    /// <summary>
    /// Waits WaitAfterShake seconds from the shake, then hands over to Ready.
    /// </summary>
    public class WaitingAfterShake : State<PlatformObserver>
    {
        private readonly float _shakeTime;

        public WaitingAfterShake(PlatformObserver instance) : base(instance)
        {
            _shakeTime = Time.time;
        }

        public override State<PlatformObserver> Execute()
        {
            if (Time.time - _shakeTime >= Instance.WaitAfterShake)
            {
                return new Ready(Instance);
            }
            return this;
        }
    }

    /// <summary>
    /// Announces readiness on its first execution only.
    /// </summary>
    public class Ready : State<PlatformObserver>
    {
        private bool _announced;

        public Ready(PlatformObserver instance) : base(instance) { }

        public override State<PlatformObserver> Execute()
        {
            if (!_announced)
            {
                _announced = true;
                Instance.SetReady();
            }
            return this;
        }
    }
}
