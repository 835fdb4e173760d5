// Stand-in for the Unity engine (UnityEngine): Animator with its parameters and a current state that plays a clip in time, StateMachineBehaviour, AnimationClip. No pose is animated. Not the real engine.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Stand-in asset: a clip has a name and a length; the host creates it with new AnimationClip { name, length }.</summary>
    public partial class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        /// <summary>Would pose the object as at this time of the clip; no curves are kept, so the pose is unchanged.</summary>
        public void SampleAnimation(GameObject go, float time) { }
    }

    public partial struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    public partial struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime { get; internal set; }
        /// <summary>The state's own speed; states here play at 1.</summary>
        public float speed => 1f;
    }

    public partial class AnimatorControllerParameter { public string name { get; internal set; } }

    public abstract partial class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>
    /// Stand-in handle: the host fills <see cref="clips"/> (one state per clip, named as the clip; the first is
    /// the state it starts in; Play of a name with no clip enters a state of length 1) and <see cref="behaviours"/>
    /// (the StateMachineBehaviours of its states). Triggers stay set, as no transitions are modelled.
    /// </summary>
    public partial class Animator : Behaviour
    {
        public List<AnimationClip> clips = new List<AnimationClip>();
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

        // Not serialized: an Instantiate'd copy starts with no parameters set, at its first state.
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        string state;
        float time;

        public float speed { get; set; } = 1f;

        public void SetBool(string name, bool value) => values[name] = value;
        public void SetFloat(string name, float value) => values[name] = value;
        public void SetTrigger(string name) => values[name] = true;

        /// <summary>The parameters set so far (no controller asset declares them here).</summary>
        public AnimatorControllerParameter[] parameters =>
            values.Keys.OrderBy(k => k, System.StringComparer.Ordinal).Select(k => new AnimatorControllerParameter { name = k }).ToArray();

        string StateName => state ?? (clips.Count > 0 ? clips[0].name : "");
        AnimationClip Clip => clips.FirstOrDefault(c => c && c.name == StateName);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { name = StateName, normalizedTime = time };

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) =>
            Clip ? new[] { new AnimatorClipInfo { clip = Clip } } : new AnimatorClipInfo[0];

        /// <summary>
        /// Switches to the state (re-entering it if current): OnStateExit on the behaviours for the state left, then
        /// OnStateEnter for the new one. normalizedTime NegativeInfinity keeps a state already playing as it is and
        /// starts another from 0.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (stateName == StateName && float.IsNegativeInfinity(normalizedTime)) return;
            var exit = GetCurrentAnimatorStateInfo(0);
            foreach (var b in behaviours.ToArray()) b.OnStateExit(this, exit, 0);
            state = stateName;
            time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            var enter = GetCurrentAnimatorStateInfo(0);
            foreach (var b in behaviours.ToArray()) b.OnStateEnter(this, enter, 0);
        }

        /// <summary>stateNameHash 0 means the current state, as in the engine; otherwise the clip whose name hashes to it (none: no change).</summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            var name = stateNameHash == 0 ? StateName : clips.FirstOrDefault(c => c && StringToHash(c.name) == stateNameHash)?.name;
            if (name != null) Play(name, layer, normalizedTime);
        }

        /// <summary>CRC-32 of the name, as the engine hashes state names.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1));
            }
            return (int)~crc;
        }

        /// <summary>Called by the frame loop before LateUpdate: every enabled animator on an active object advances its state.</summary>
        internal static void StepAll(float dt)
        {
            foreach (var a in FindObjectsOfType<Animator>())
            {
                if (!a.enabled) continue;
                var clip = a.Clip;
                a.time += dt * a.speed / (clip && clip.length > 0f ? clip.length : 1f);
                var info = a.GetCurrentAnimatorStateInfo(0);
                foreach (var b in a.behaviours.ToArray()) b.OnStateUpdate(a, info, 0);
            }
        }
    }
}
