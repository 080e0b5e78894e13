// Stand-in for the engine's input, application, displays, scenes, XR and physics (UnityEngine.Input, KeyCode,
// Application, Display, SceneManagement.SceneManager, XR.XRSettings, Physics, Collider, SphereCollider):
// keys and axes set by a host or test, sphere triggers and sphere casts computed from the transforms.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { None, Space, C }

    public static class Input
    {
        static readonly HashSet<string> _held = new HashSet<string>(), _down = new HashSet<string>(), _up = new HashSet<string>();
        static readonly HashSet<string> _pressed = new HashSet<string>(), _released = new HashSet<string>();
        internal static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();

        static string Name(KeyCode key) => key.ToString().ToLowerInvariant();
        internal static void Press(string key) => _pressed.Add(key);
        internal static void Release(string key) => _released.Add(key);
        internal static void Reset() { _held.Clear(); _down.Clear(); _up.Clear(); _pressed.Clear(); _released.Clear(); Axes.Clear(); }

        /// <summary>Keys pressed or released since the last frame go down or up in this one.</summary>
        internal static void BeginFrame()
        {
            foreach (var key in _pressed) if (_held.Add(key)) _down.Add(key);
            foreach (var key in _released) if (_held.Remove(key)) _up.Add(key);
            _pressed.Clear(); _released.Clear();
        }
        internal static void EndFrame() { _down.Clear(); _up.Clear(); }

        public static bool GetKey(string name) => _held.Contains(name);
        public static bool GetKey(KeyCode key) => GetKey(Name(key));
        public static bool GetKeyDown(string name) => _down.Contains(name);
        public static bool GetKeyDown(KeyCode key) => GetKeyDown(Name(key));
        public static bool GetKeyUp(string name) => _up.Contains(name);
        public static bool GetKeyUp(KeyCode key) => GetKeyUp(Name(key));
        /// <summary>There is no gamepad here: an axis reads 0 unless a host or test set it.</summary>
        public static float GetAxis(string axisName) => Axes.TryGetValue(axisName, out var value) ? value : 0;
    }

    public static class Application
    {
        /// <summary>"Data" under the current directory, so the game's neighbours are those of the folder it starts in.</summary>
        public static string dataPath => Path.Combine(Environment.CurrentDirectory, "Data");
        public static string persistentDataPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LOSRehab");
        public static bool isPlaying { get; internal set; }
        public static void Quit() => EngineHost.QuitRequested = true;
    }

    public class Display
    {
        public static Display[] displays = { new Display() };
        public int systemWidth = 1920, systemHeight = 1080;
        public bool active { get; private set; }
        public void Activate(int width, int height, int refreshRate) => active = true;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        internal virtual float WorldRadius => 0;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override float WorldRadius
        {
            get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
        }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Live() => EngineHost.Components.OfType<Collider>().Where(c => c.enabled && !c._destroyed && c.gameObject.activeInHierarchy).ToList();

        /// <summary>Sends OnTriggerEnter and OnTriggerExit to both objects of each pair that begins or ends overlapping.</summary>
        internal static void Step()
        {
            var live = Live();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                    if (live[i].gameObject != live[j].gameObject && (live[i].transform.position - live[j].transform.position).magnitude <= live[i].WorldRadius + live[j].WorldRadius)
                        now.Add((live[i], live[j]));
            foreach (var pair in now.Where(p => !_touching.Contains(p))) Notify(pair, "OnTriggerEnter");
            foreach (var pair in _touching.Where(p => !now.Contains(p) && live.Contains(p.Item1) && live.Contains(p.Item2))) Notify(pair, "OnTriggerExit");
            _touching = now;
        }

        static void Notify((Collider a, Collider b) pair, string message)
        {
            foreach (var behaviour in pair.a.GetComponents<MonoBehaviour>()) EngineHost.Send(behaviour, message, pair.b);
            foreach (var behaviour in pair.b.GetComponents<MonoBehaviour>()) EngineHost.Send(behaviour, message, pair.a);
        }

        /// <summary>A hit for each collider the sphere touches while it moves from origin along direction for distance.</summary>
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance)
        {
            Vector3 end = origin + direction.normalized * distance;
            return Live().Where(c =>
            {
                Vector3 segment = end - origin, centre = c.transform.position;
                float t = segment.sqrMagnitude == 0 ? 0 : Mathf.Clamp01(Vector3.Dot(centre - origin, segment) / segment.sqrMagnitude);
                return (origin + segment * t - centre).magnitude <= radius + c.WorldRadius;
            }).Select(c => new RaycastHit { collider = c }).ToArray();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static int ActiveBuildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = ActiveBuildIndex };
    }
}

namespace UnityEngine.XR
{
    public static class XRSettings
    {
        public static bool enabled = true;
    }
}
