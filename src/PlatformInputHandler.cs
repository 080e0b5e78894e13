using SolviraDevelopment.PlatformPackage.StaticVR;
using UnityEngine;

namespace LOS
{
    /// <summary>
    /// Turns the force platform's centre of pressure into the patient's lean.
    /// </summary>
    public static class PlatformInputHandler
    {
        /// <summary>
        /// The centre of gravity sits at this fraction of the patient's height.
        /// </summary>
        private const float _centerOfGravityHeightRatio = 0.5527f;

        /// <summary>
        /// The lean in LOS units: per axis, the lean angle atan(cop / centre of gravity height) in
        /// degrees, divided by Variables.TheoryMaxOfMaxCapability.
        /// </summary>
        public static Vector2 GetFinalPosition(int patientHeightCm)
        {
            float centerOfGravityHeight = _centerOfGravityHeightRatio * patientHeightCm / 100f;
            Vector2 centerOfPressure = StaticVR_Manager.Input.CenterOfPressure;
            return new Vector2(LeanAngle(centerOfPressure.x, centerOfGravityHeight), LeanAngle(centerOfPressure.y, centerOfGravityHeight)) / Variables.TheoryMaxOfMaxCapability;
        }

        private static float LeanAngle(float offset, float centerOfGravityHeight)
        {
            return Mathf.Atan(offset / centerOfGravityHeight) * Mathf.Rad2Deg;
        }
    }
}
