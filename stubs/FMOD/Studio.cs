// Stand-in for the FMOD Studio API (FMOD.Studio): buses keep their volume, event instances their path and playing state; not the real SDK.
using UnityEngine;

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    // A handle, as in FMOD: copies share one bus.
    public struct Bus
    {
        internal class State { public string path; public float volume = 1f; }

        readonly State state;

        internal Bus(State state) { this.state = state; }

        public void setVolume(float volume)
        {
            if (state == null) return;
            state.volume = volume;
            Debug.Log("FMOD: bus " + state.path + " volume " + volume);
        }

        public void getVolume(out float volume)
        {
            volume = state == null ? 0f : state.volume;
        }
    }

    // A handle, as in FMOD: a default (never created) instance does nothing.
    public struct EventInstance
    {
        class State { public string path; public bool playing; }

        readonly State state;

        internal EventInstance(string path) { state = new State { path = path }; }

        public void start()
        {
            if (state == null) return;
            state.playing = true;
            Debug.Log("FMOD: start " + state.path);
        }

        public void stop(STOP_MODE mode)
        {
            if (state == null || !state.playing) return;
            state.playing = false;
            Debug.Log("FMOD: stop " + state.path + " (" + mode + ")");
        }
    }

    // Only declared by the game, never used.
    public struct ParameterInstance
    {
    }
}
