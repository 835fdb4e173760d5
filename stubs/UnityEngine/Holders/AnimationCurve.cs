// Stand-in for the Unity engine (UnityEngine): AnimationCurve and Keyframe, evaluated as the engine does (cubic Hermite between keys, clamped outside). Not the real engine.
using System;

namespace UnityEngine
{
    public partial struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public partial class AnimationCurve
    {
        /// <summary>
        /// This is a public array field, so writing to an element changes the curve at once, and an
        /// array assigned later is not sorted. In Unity, keys is a property whose getter returns a
        /// copy.
        /// </summary>
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = (Keyframe[])keys.Clone();
            Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time));
        }

        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            if (time >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
            int i = 1;
            while (keys[i].time < time) i++;
            Keyframe k0 = keys[i - 1], k1 = keys[i];
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;   // stepped
            float dt = k1.time - k0.time, t = (time - k0.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2 * t3 - 3 * t2 + 1) * k0.value + (t3 - 2 * t2 + t) * k0.outTangent * dt
                 + (-2 * t3 + 3 * t2) * k1.value + (t3 - t2) * k1.inTangent * dt;
        }
    }
}
