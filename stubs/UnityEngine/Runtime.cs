// Stand-in for Unity's runtime services: time, logs, input, prefs, screen, physics (spheres only),
// animators that keep their parameters, cameras that draw nothing, and textures saved as real PNG files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BigGustave;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get { return (float)now; } }

        internal static void Advance()
        {
            // Each frame is 1/60 s times timeScale, so 1/30 s at timeScale 2, whatever real time
            // passes, where Unity measures the real frame time.
            deltaTime = timeScale / 60f;
            now += timeScale / 60.0;
        }

        internal static void Reset() { now = 0; deltaTime = 0; timeScale = 1; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static int targetFrameRate = -1;
        public static bool quitRequested;
        static string data = Path.Combine(Directory.GetCurrentDirectory(), "Data");

        public static string dataPath
        {
            get { Directory.CreateDirectory(data); return data; }
            set { data = value; }
        }

        public static void Quit() { quitRequested = true; }

        internal static void Log(string message, string stackTrace, LogType type)
        {
            Console.WriteLine(type == LogType.Exception ? message + "\n" + stackTrace : message);
            logMessageReceived?.Invoke(message, stackTrace, type);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Application.Log(message == null ? "Null" : message.ToString(), "", LogType.Log); }
        /// <summary>
        /// A null message throws here, where Unity logs it as Null just as Log does.
        /// </summary>
        public static void LogError(object message) { Application.Log(message.ToString(), "", LogType.Error); }
        public static void LogException(Exception e) { Application.Log(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception); }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public enum KeyCode { A, D, S, W }

    // Buttons and axes are set by the host; a change shows as Down/Up on the next frame.
    public static class Input
    {
        static HashSet<string> held = new HashSet<string>(), wasHeld = new HashSet<string>(), pressed = new HashSet<string>();
        static HashSet<string> down = new HashSet<string>(), up = new HashSet<string>();
        static Dictionary<string, float> axes = new Dictionary<string, float>();

        public static void SetButton(string name, bool value) { if (value) { held.Add(name); pressed.Add(name); } else { held.Remove(name); } }
        public static void SetAxis(string name, float value) { axes[name] = value; }

        internal static void NextFrame()
        {
            down = new HashSet<string>(pressed.Where(b => !wasHeld.Contains(b)));
            up = new HashSet<string>(wasHeld.Where(b => !held.Contains(b)));
            wasHeld = new HashSet<string>(held);
            pressed.Clear();
        }

        internal static void Reset() { held.Clear(); wasHeld.Clear(); pressed.Clear(); down.Clear(); up.Clear(); axes.Clear(); }

        public static bool GetButton(string name) { return held.Contains(name); }
        public static bool GetButtonDown(string name) { return down.Contains(name); }
        public static bool GetButtonUp(string name) { return up.Contains(name); }
        public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0; }
        /// <summary>
        /// GetAxis here gives the set value at once with no smoothing, where Unity's eases toward
        /// it, so the raw form is the same value.
        /// </summary>
        public static float GetAxisRaw(string name) { return GetAxis(name); }
        /// <summary>
        /// Always false here, where Unity reports the key's state.
        /// </summary>
        public static bool GetKey(KeyCode key) { return false; }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory only, so nothing outlives the process, where Unity saves prefs to disk.
        /// </summary>
        static Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static void SetFloat(string key, float value) { prefs[key] = value; }
        public static int GetInt(string key) { return prefs.TryGetValue(key, out object v) && v is int i ? i : 0; }
        public static float GetFloat(string key) { return prefs.TryGetValue(key, out object v) && v is float f ? f : 0; }
        public static void DeleteAll() { prefs.Clear(); }
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
        public static bool fullScreen = true;
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }

        public static void SetResolution(int w, int h, bool fullscreen)
        {
            width = w;
            height = h;
            fullScreen = fullscreen;
        }
    }

    // Every enabled collider is a sphere of this radius around its transform's position.
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public float radius = 0.5f;
    }

    public class CapsuleCollider : Collider { }
    public class CharacterController : Component { }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Transform transform { get { return collider.transform; } }
    }

    // Queries don't hit triggers (the project's "Queries Hit Triggers" off); a ray ignores a collider holding its origin.
    public static class Physics
    {
        static IEnumerable<Collider> Solid() { return Object.FindObjectsOfType<Collider>().Where(c => c.enabled && !c.isTrigger); }

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit { distance = maxDistance };
            if (ray.direction == Vector3.zero) { return false; }
            foreach (Collider c in Solid())
            {
                Vector3 toCenter = c.transform.position - ray.origin;
                float along = Vector3.Dot(toCenter, ray.direction);
                float off = toCenter.magnitude * toCenter.magnitude - along * along;
                if (toCenter.magnitude <= c.radius || along < 0 || off > c.radius * c.radius) { continue; }
                float distance = along - (float)Math.Sqrt(c.radius * c.radius - off);
                if (distance <= hit.distance) { hit = new RaycastHit { collider = c, distance = distance }; }
            }
            return hit.collider != null;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            return Raycast(new Ray(origin, direction), out hit, maxDistance);
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results)
        {
            Collider[] found = Solid().Where(c => Vector3.Distance(c.transform.position, position) < radius + c.radius).Take(results.Length).ToArray();
            found.CopyTo(results, 0);
            return found.Length;
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Triggers stay in this set once added, where Unity clears a trigger when a transition
        /// uses it.
        /// </summary>
        public HashSet<string> triggers = new HashSet<string>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<int, float> weights = new Dictionary<int, float>();
        public void SetTrigger(string name) { triggers.Add(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool b) && b; }
        public void SetLayerWeight(int layer, float weight) { weights[layer] = weight; }
        /// <summary>
        /// An unset layer gives 0 here, even layer 0, whose weight in Unity is always 1.
        /// </summary>
        public float GetLayerWeight(int layer) { return weights.TryGetValue(layer, out float w) ? w : 0; }
    }

    public class AudioSource : Behaviour { }
    public class AudioClip : Object { }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;
        public void Render() { }
    }

    // Pixels stay blank: nothing is rendered.
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                PngBuilder.Create(width, height, false).Save(stream);
                return stream.ToArray();
            }
        }

        public bool LoadImage(byte[] data)
        {
            Png png = Png.Open(data);
            width = png.Width;
            height = png.Height;
            return true;
        }
    }

    public enum SpriteMeshType { FullRect, Tight }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
        {
            // Pivot, pixels per unit and mesh type are dropped here; only the texture and rect are
            // kept.
            return new Sprite { texture = texture, rect = rect };
        }
    }

    [Flags]
    public enum MaterialGlobalIlluminationFlags { None = 0, EmissiveIsBlack = 4 }

    public class Material : Object
    {
        HashSet<string> keywords = new HashSet<string>();
        public MaterialGlobalIlluminationFlags globalIlluminationFlags;
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture t) ? t : null; }
    }

    public class ParticleSystem : Component
    {
        bool emitting = true;
        public EmissionModule emission { get { return new EmissionModule { system = this }; } }

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get { return system.emitting; } set { system.emitting = value; } }
        }
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class SpaceAttribute : Attribute { }
    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
