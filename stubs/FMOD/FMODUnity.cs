// Stand-in for the FMOD for Unity integration (FMODUnity): RuntimeManager, StudioEventEmitter, StudioListener, EventRefAttribute; not the real SDK.
using System;
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public static class RuntimeManager
    {
        static readonly Dictionary<string, Bus.State> buses = new Dictionary<string, Bus.State>();

        public static Bus GetBus(string path)
        {
            Bus.State state;
            // Any path gives a bus here, at volume 1; FMOD's RuntimeManager throws for a bus it
            // cannot find.
            if (!buses.TryGetValue(path, out state))
            {
                state = new Bus.State { path = path };
                buses[path] = state;
            }
            return new Bus(state);
        }

        public static EventInstance CreateInstance(string path)
        {
            return new EventInstance(path);
        }

        public static void PlayOneShot(string path, Vector3 position)
        {
            // Only logs: no sound plays, unlike FMOD.
            Debug.Log("FMOD: one-shot " + path);
        }

        // Test-only: the audio system as a new process finds it (every bus back at volume 1).
        public static void ResetStandIn()
        {
            buses.Clear();
        }
    }

    public class StudioEventEmitter : MonoBehaviour
    {
        [EventRef]
        public string Event = "";

        EventInstance instance;
        bool created;

        public void Play()
        {
            if (!created)
            {
                instance = RuntimeManager.CreateInstance(Event);
                created = true;
            }
            instance.start();
        }

        public void Stop()
        {
            instance.stop(STOP_MODE.ALLOWFADEOUT);
        }
    }

    public class StudioListener : MonoBehaviour
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class EventRefAttribute : Attribute
    {
    }
}
