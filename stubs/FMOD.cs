// Stand-in for FMOD for Unity: no sound is played. Each event that starts is logged with its path
// ("FMOD: event:/..."), and the global parameters are kept, so a run shows what a player would hear.
// A released instance counts as ended: it starts no more.
using System.Collections.Generic;
using UnityEngine;

namespace FMOD
{
    public struct ATTRIBUTES_3D { public Vector3 position; }
}

namespace FMOD.Studio
{
    public class EventState
    {
        public string path;
        public bool playing, paused, released;
    }

    public struct EventInstance
    {
        internal EventState state;

        public void start()
        {
            if (state == null || state.released) { return; }
            state.playing = true;
            UnityEngine.Debug.Log("FMOD: " + state.path);
        }

        public void stop() { if (state != null) { state.playing = false; } }
        public void release() { if (state != null) { state.released = true; } }
        public void setPaused(bool paused) { if (state != null) { state.paused = paused; } }
        public void getPaused(out bool paused) { paused = state != null && state.paused; }
        /// <summary>
        /// Ignores the position here, where FMOD sets the instance's 3D position from it.
        /// </summary>
        public void set3DAttributes(ATTRIBUTES_3D attributes) { }
    }

    public class System
    {
        public Dictionary<string, float> parameters = new Dictionary<string, float>();
        public void setParameterByName(string name, float value) { parameters[name] = value; }
        public void getParameterByName(string name, out float value) { parameters.TryGetValue(name, out value); }
    }
}

namespace FMODUnity
{
    public struct EventReference
    {
        public string Path;
        public override string ToString() { return Path; }
    }

    public static class RuntimeManager
    {
        public static FMOD.Studio.System StudioSystem = new FMOD.Studio.System();

        public static FMOD.Studio.EventInstance CreateInstance(string path)
        {
            return new FMOD.Studio.EventInstance { state = new FMOD.Studio.EventState { path = path } };
        }

        /// <summary>
        /// The position is ignored here, where FMOD for Unity plays the one-shot at that point.
        /// </summary>
        public static void PlayOneShot(string path, Vector3 position) { CreateInstance(path).start(); }
    }

    public static class RuntimeUtils
    {
        public static FMOD.ATTRIBUTES_3D To3DAttributes(GameObject go) { return new FMOD.ATTRIBUTES_3D { position = go.transform.position }; }
    }

    public class StudioEventEmitter : MonoBehaviour
    {
        public EventReference EventReference;
        public FMOD.Studio.EventInstance EventInstance { get; private set; }

        public void Play()
        {
            EventInstance = RuntimeManager.CreateInstance(EventReference.Path);
            EventInstance.start();
        }

        public void Stop() { EventInstance.stop(); }
        public bool IsPlaying() { return EventInstance.state != null && EventInstance.state.playing; }

        public void ChangeEvent(EventReference eventReference)
        {
            Stop();
            EventReference = eventReference;
        }
    }
}
