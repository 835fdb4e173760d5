// Stand-in for the Unity engine (UnityEngine): GameObject (name, tag, layer, activation, components, Find, messages). Not the real engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed partial class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();   // live objects, creation order
        internal readonly List<Component> components = new List<Component>();      // [0] is the Transform
        internal bool activeSelf0 = true, keptOnLoad;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(new Transform());
            all.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        /// <summary>
        /// Any string is accepted as a tag here, and CompareTag just compares strings; Unity throws
        /// for a tag not defined in the Tag Manager, and CompareTag reports an error for one.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelf0;
        public bool activeInHierarchy => activeSelf0 && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (activeSelf0 == value) return;
            Engine.ChangingActivity(this, () => activeSelf0 = value);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) transform.ReplaceWith(new RectTransform());
                return transform;
            }
            // Only the first type named by RequireComponent is added in this stub; Unity's
            // attribute can name up to three, and Unity also refuses a second copy of a component
            // marked DisallowMultipleComponent.
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 != null && !r.m_Type0.IsAbstract && GetComponent(r.m_Type0) is null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            transform.SelfAndDescendants().Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T found) return found;
            return default;
        }

        public static GameObject Find(string name)
        {
            if (!name.Contains('/')) return all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
            var path = name.TrimStart('/');
            var first = path.Split('/')[0];
            return all.Where(g => g.transform.parent is null && g.name == first)
                .Select(g => path == first ? g.transform : g.transform.Find(path.Substring(first.Length + 1)))
                .FirstOrDefault(t => t != null && t.gameObject.activeInHierarchy)?.gameObject;
        }
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => all.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = activeInHierarchy && Engine.Send(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (var t in transform.SelfAndDescendants().ToList())
                if (t.gameObject.activeInHierarchy) received |= Engine.Send(t.gameObject, methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"BroadcastMessage {methodName} has no receiver!");
        }
    }
}
