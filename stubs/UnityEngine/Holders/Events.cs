// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent and UnityAction, runtime listeners only. Not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract partial class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> listeners = new List<Delegate>();
        public void RemoveAllListeners() => listeners.Clear();

        /// <summary>For Instantiate (engine-core): the clone's own event; listeners added at run time are not copied, as in the engine.</summary>
        internal UnityEventBase CloneForInstantiate()
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.listeners = new List<Delegate>();
            return copy;
        }
    }

    /// <summary>Invoke calls the listeners present when it starts, in the order they were added.</summary>
    [Serializable]
    public partial class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.RemoveAll(d => d.Equals(call));
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }

    [Serializable]
    public partial class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
    }
}
