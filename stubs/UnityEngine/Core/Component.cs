// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour (coroutines). Not the real engine.
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public partial class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            gameObject.BroadcastMessage(methodName, parameter, options);
    }

    public partial class Behaviour : Component
    {
        internal bool enabled0 = true;
        public bool enabled
        {
            get => enabled0;
            set { if (enabled0 != value) { enabled0 = value; Engine.Refresh(this); } }
        }
        public bool isActiveAndEnabled => enabled0 && gameObject.activeInHierarchy;
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;   // live: OnEnable was the last of OnEnable/OnDisable called

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            Engine.coroutines.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.done = true; }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in Engine.coroutines.Where(c => c.owner == this && c.root == routine)) c.done = true;
        }
        public void StopAllCoroutines()
        {
            foreach (var c in Engine.coroutines.Where(c => c.owner == this)) c.done = true;
        }
    }
}
