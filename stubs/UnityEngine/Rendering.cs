// Stand-in for the engine's rendering, audio and animation (UnityEngine.Material, Renderer, MeshRenderer,
// MeshFilter, Mesh, LineRenderer, Camera, Canvas, Texture2D, WWW, AudioSource, AudioClip, ParticleSystem,
// Gizmos, Animator, StateMachineBehaviour): nothing is drawn or heard; the values the scripts set are kept
// so that they can be read back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        public Material() { }
        public Material(Material source) { name = source.name; foreach (var pair in source._values) _values[pair.Key] = pair.Value; }
        T Get<T>(string property) => _values.TryGetValue(property, out var value) ? (T)value : default(T);
        public void SetVector(string property, Vector4 value) => _values[property] = value;
        public Vector4 GetVector(string property) => Get<Vector4>(property);
        public void SetFloat(string property, float value) => _values[property] = value;
        public float GetFloat(string property) => Get<float>(property);
        public void SetColor(string property, Color value) => _values[property] = value;
        public Color GetColor(string property) => Get<Color>(property);
        public void SetTextureOffset(string property, Vector2 value) => _values[property + "_Offset"] = value;
        public Vector2 GetTextureOffset(string property) => Get<Vector2>(property + "_Offset");
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] _materials = { new Material() };
        /// <summary>
        /// The getter hands back the stored material itself, so changes reach every holder of that
        /// instance. Unity's Renderer.material instead makes a per-renderer copy of the shared
        /// material on first access.
        /// </summary>
        public Material material { get => _materials[0]; set => _materials[0] = value; }
        public Material[] materials => _materials;
    }

    public class MeshRenderer : Renderer { }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
    }

    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    public class LineRenderer : Renderer
    {
        Vector3[] _positions = new Vector3[0];
        public int positionCount { get => _positions.Length; set => Array.Resize(ref _positions, value); }
        public void SetPositions(Vector3[] positions) { for (int i = 0; i < Math.Min(positions.Length, _positions.Length); i++) _positions[i] = positions[i]; }
        public Vector3 GetPosition(int index) => _positions[index];
        /// <summary>Keeps every point: nothing is drawn, so nothing is gained by dropping some.</summary>
        public void Simplify(float tolerance) { }
    }

    public enum DepthTextureMode { None = 0, Depth = 1 }

    public class Camera : Behaviour
    {
        public DepthTextureMode depthTextureMode;
    }

    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }

    public class Texture2D : Object
    {
        readonly Color[] _pixels;
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; _pixels = new Color[width * height]; }
        /// <summary>Coordinates wrap around (repeat wrapping).</summary>
        int Index(int x, int y) => ((y % height + height) % height) * width + (x % width + width) % width;
        public Color GetPixel(int x, int y) => _pixels[Index(x, y)];
        public void SetPixel(int x, int y, Color color) => _pixels[Index(x, y)] = color;
    }

    /// <summary>Reads a file: URL at once; texture decodes a PNG or JPEG with System.Drawing.</summary>
    public class WWW
    {
        readonly byte[] _bytes;
        public WWW(string url) { _bytes = System.IO.File.ReadAllBytes(new Uri(url).LocalPath); }
        public string text => System.Text.Encoding.UTF8.GetString(_bytes);
        public Texture2D texture
        {
            get
            {
                using (var bitmap = new System.Drawing.Bitmap(new System.IO.MemoryStream(_bytes)))
                {
                    var result = new Texture2D(bitmap.Width, bitmap.Height);
                    for (int y = 0; y < bitmap.Height; y++)
                        for (int x = 0; x < bitmap.Width; x++)
                        {
                            var c = bitmap.GetPixel(x, bitmap.Height - 1 - y);
                            result.SetPixel(x, y, new Color32(c.R, c.G, c.B, c.A));
                        }
                    return result;
                }
            }
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void Play() { }
    }

    public class ParticleSystem : Component
    {
        float _duration = 1;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        /// <summary>
        /// Duration is always 1 in this stub, whatever the system was authored with. Also,
        /// isPlaying never returns to false, whereas in Unity a non-looping system stops once its
        /// duration has run out.
        /// </summary>
        public MainModule main => new MainModule { duration = _duration };
        public struct MainModule { public float duration { get; internal set; } }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public struct AnimatorStateInfo { }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>Keeps triggers; a trigger given a state (AddTriggerState, the host's) enters it after its delay.</summary>
    public class Animator : Behaviour
    {
        Dictionary<string, (float delay, StateMachineBehaviour[] behaviours)> _states = new Dictionary<string, (float, StateMachineBehaviour[])>();
        public List<string> Triggers = new List<string>();

        public void AddTriggerState(string trigger, float delay, params StateMachineBehaviour[] behaviours) => _states[trigger] = (delay, behaviours);
        /// <summary>
        /// The value is dropped in this stub, so no parameter is kept and nothing can read it back,
        /// unlike Unity, which stores it on the controller.
        /// </summary>
        public void SetBool(string name, bool value) { }
        public void SetTrigger(string name)
        {
            Triggers.Add(name);
            if (_states.TryGetValue(name, out var state))
                EngineHost.After(state.delay, this, () => { foreach (var b in state.behaviours) b.OnStateEnter(this, new AnimatorStateInfo(), 0); });
        }
    }
}
