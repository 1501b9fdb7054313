// Stand-in for FMOD for Unity (FMODUnity, FMOD.Studio): no sound is played; each sound started,
// parameter set and bus volume changed is written as one line.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_INVALID_HANDLE
    }
}

namespace FMOD.Studio
{
    public struct EventInstance
    {
        internal string path;
        internal Dictionary<string, float> parameters;

        public bool isValid() => parameters != null;

        public RESULT start()
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            Console.WriteLine($"[FMOD] start {path}");
            return RESULT.OK;
        }

        /// <summary>
        /// Any parameter name is accepted and stored, whereas FMOD returns an error for a name the
        /// event does not define.
        /// </summary>
        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            parameters[name] = value;
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[FMOD] {0} {1} = {2}", path, name, value));
            return RESULT.OK;
        }
    }

    public struct Bus
    {
        internal static readonly Dictionary<string, float> volumes = new Dictionary<string, float>();
        internal string path;

        public RESULT setVolume(float volume)
        {
            if (volumes.TryGetValue(path, out float old) && old == volume) return RESULT.OK;
            volumes[path] = volume;
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[FMOD] {0} volume {1}", path, volume));
            return RESULT.OK;
        }
    }
}

namespace FMODUnity
{
    [Serializable]
    public struct EventReference
    {
        public string Path;

        public override string ToString() => Path;
    }

    public static class RuntimeManager
    {
        public static void PlayOneShot(EventReference eventReference, Vector3 position = default) =>
            Console.WriteLine($"[FMOD] play {eventReference.Path} at {(Vector2)position}");

        public static FMOD.Studio.EventInstance CreateInstance(EventReference eventReference) =>
            new FMOD.Studio.EventInstance { path = eventReference.Path, parameters = new Dictionary<string, float>() };

        /// <summary>
        /// Any path gives a working bus here, whereas FMOD for Unity throws when no bus has that
        /// path.
        /// </summary>
        public static FMOD.Studio.Bus GetBus(string path) => new FMOD.Studio.Bus { path = path };
    }
}
