// Stand-in for Unity's modules and packages: navigation (no navmesh: agents walk straight), UI, TextMesh Pro,
// video (clips play on the game clock, nothing is shown), scene loading, the event system and Localization.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        /// <summary>
        /// acceleration is never read here: agents move at full speed from their first step, where
        /// Unity's agent speeds up at that rate.
        /// </summary>
        public float speed = 3.5f, acceleration = 8, stoppingDistance;
        public int agentTypeID;
        public bool isStopped;
        public bool hasPath { get; private set; }
        public Vector3 destination { get; private set; }

        public override bool enabled { get { return base.enabled; } set { base.enabled = value; if (!value) { hasPath = false; } } }

        public void Move(Vector3 offset) { transform.position += offset; }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        internal void Step(float deltaTime)
        {
            if (!enabled || !hasPath || isStopped) { return; }
            Vector3 way = destination - transform.position;
            way.y = 0;
            if (way.magnitude <= Math.Max(stoppingDistance, 0.01f)) { hasPath = false; return; }
            transform.rotation = Quaternion.LookRotation(way);
            transform.position = Vector3.MoveTowards(transform.position, transform.position + way, speed * deltaTime);
        }
    }

    public class NavMeshObstacle : Behaviour { }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour { public Color color = Color.white; }
    public class Image : Graphic { public Sprite sprite; }
    public class RawImage : Graphic { public Texture texture; }
    public class Text : Graphic { public string text; }
    public class Slider : Behaviour { public float value; }
    public class Button : Behaviour { }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic { public string text; }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object { public double length; }

    public class VideoPlayer : Behaviour
    {
        VideoClip current;
        double started = -1;

        public VideoClip clip { get { return current; } set { current = value; started = -1; } }
        public void Play() { started = Time.now; }
        public void Stop() { started = -1; }
        public bool isPlaying { get { return started >= 0 && Time.now - started < current.length; } }
        /// <summary>
        /// Frames are counted at a fixed 30 per second here, where Unity uses the clip's own frame
        /// rate.
        /// </summary>
        public long frame { get { return started < 0 ? 0 : (long)(Math.Min(Time.now - started, current.length) * 30); } }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public int buildIndex; }

    public static class SceneManager
    {
        public static Dictionary<int, Action> builders = new Dictionary<int, Action>();
        internal static int pending = -1, active = -1;
        public static void LoadScene(int sceneBuildIndex) { pending = sceneBuildIndex; }
        public static Scene GetActiveScene() { return new Scene { buildIndex = active }; }
        internal static void Reset() { pending = -1; active = -1; }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
    }
}

namespace UnityEngine.Localization
{
    public class Locale
    {
        public string Code, LocaleName;
        public Locale(string code, string name) { Code = code; LocaleName = name; }
        public override string ToString() { return LocaleName + " (" + Code + ")"; }
    }
}

namespace UnityEngine.Localization.Settings
{
    public class LocalesProvider
    {
        public List<Locale> Locales = new List<Locale>();
        public Locale GetLocale(string code) { return Locales.FirstOrDefault(l => l.Code == code); }
    }

    public static class LocalizationSettings
    {
        public static LocalesProvider AvailableLocales = new LocalesProvider();
        public static Locale SelectedLocale;
        /// <summary>
        /// Gives the locales provider here, where the Localization package returns an asynchronous
        /// operation handle.
        /// </summary>
        public static object InitializationOperation { get { return AvailableLocales; } }
    }
}
