// Stand-in for the platform packages (SolviraDevelopment.PlatformPackage.*, SolviraDevelopment.StaticVR.Gestures),
// which stand for the devices: there is no motion platform here (MotionVR_Manager.instance.isActive stays false
// unless set), and the force platform's readings (StaticVR_Manager.Input) are those a host or test sets.
using UnityEngine;

namespace SolviraDevelopment.PlatformPackage.MotionVR
{
    public class FlexibleMode
    {
        public bool isFlexibleModeEnable;
    }

    public class MotionVR_Manager
    {
        public static MotionVR_Manager instance = new MotionVR_Manager();
        public bool isActive;
        public FlexibleMode FlexibleMode { get; } = new FlexibleMode();
    }
}

namespace SolviraDevelopment.PlatformPackage.StaticVR
{
    /// <summary>The force platform's readings: total weight in kg, centre of pressure in metres (x right, y front).</summary>
    public class PlatformInput
    {
        public float TotalWeight;
        public Vector2 CenterOfPressure;
        public float GetTotalWeight(bool filtered) => TotalWeight;
    }

    public static class StaticVR_Manager
    {
        public static PlatformInput Input = new PlatformInput();
    }
}

namespace SolviraDevelopment.PlatformPackage.StateObserver { }
namespace SolviraDevelopment.PlatformPackage.MoveObservers { }
namespace SolviraDevelopment.StaticVR.Gestures { }
