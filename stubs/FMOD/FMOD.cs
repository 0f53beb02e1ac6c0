// Stand-in for the FMOD for Unity integration (FMODUnity, FMOD, FMOD.Studio): a plain audio engine.
// Each played or changed event is written to the log as a cue line; bus volumes are held.
using System.Collections.Generic;
using UnityEngine;

namespace FMOD
{
    public enum RESULT { OK, ERR_INVALID_HANDLE }
}

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    public struct EventInstance
    {
        internal string path;

        public RESULT start() => Cue("start");
        public RESULT stop(STOP_MODE mode) => Cue("stop");
        public RESULT release() { path = null; return RESULT.OK; }
        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false) => Cue($"{name}={value}");

        RESULT Cue(string what)
        {
            if (path == null) return RESULT.ERR_INVALID_HANDLE;
            Host.Write($"[cue] {what} {path}");
            return RESULT.OK;
        }
    }

    public struct Bus
    {
        internal string path;

        public RESULT setVolume(float volume)
        {
            FMODUnity.RuntimeManager.volumes[path] = volume;
            Host.Write($"[cue] {path} volume {volume:0.00}");
            return RESULT.OK;
        }

        public RESULT getVolume(out float volume)
        {
            volume = FMODUnity.RuntimeManager.volumes.TryGetValue(path, out var v) ? v : 1;
            return RESULT.OK;
        }
    }
}

namespace FMODUnity
{
    using FMOD.Studio;

    public static class RuntimeManager
    {
        internal static readonly Dictionary<string, float> volumes = new Dictionary<string, float>();

        public static void PlayOneShot(string path, Vector3 position = default) => Host.Write($"[cue] {path}");

        public static void PlayOneShotAttached(string path, GameObject gameObject) => Host.Write($"[cue] {path} on {gameObject.name}");

        /// <summary>
        /// Any path gives a usable instance here, while FMOD's CreateInstance throws
        /// EventNotFoundException for an unknown event.
        /// </summary>
        public static EventInstance CreateInstance(string path) => new EventInstance { path = path };

        public static void AttachInstanceToGameObject(EventInstance instance, Transform transform) => Host.Write($"[cue] {instance.path} attached to {transform.name}");

        /// <summary>
        /// Any path gives a bus here too; FMOD's GetBus throws BusNotFoundException for an unknown
        /// one.
        /// </summary>
        public static Bus GetBus(string path) => new Bus { path = path };
    }
}
