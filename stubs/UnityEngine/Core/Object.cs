// Stand-in for the Unity engine (UnityEngine): Object and ScriptableObject (identity, "destroyed equals null", Instantiate, Destroy, DontDestroyOnLoad, Find). Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        internal bool destroyed;
        string _name = "";

        public virtual string name { get => _name; set => _name = value; }

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => $"{name} ({GetType().FullName})";

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj) Engine.QueueDestroy(obj, Time.time + t);
        }

        /// <summary>
        /// Unity applies DontDestroyOnLoad only to a root GameObject or a component on one, and
        /// only warns otherwise; this stub marks the root of the hierarchy instead.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.keptOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        /// <summary>
        /// Only components are searched here, so FindObjectsOfType&lt;GameObject&gt;() gives an
        /// empty array and no ScriptableObject is found, unlike Unity, which returns loaded objects
        /// of any Object type.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().Where(c => c).ToArray();

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var source = original as GameObject ?? (original as Component)?.gameObject;
            // Unity can also instantiate a ScriptableObject or other Object; this stub throws for
            // anything that is not a GameObject or Component.
            if (source is null) throw new ArgumentException("Instantiate: original is not a GameObject or Component");
            var map = new Dictionary<Object, Object>();
            GameObject clone;
            using (Engine.Deferred())
            {
                clone = CloneObject(source, map);
                clone.name = source.name + "(Clone)";
                clone.transform.SetParent(parent, false);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            }
            return original is GameObject ? (T)(Object)clone : (T)map[original];
        }

        static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.activeSelf0 = source.activeSelf;
            map[source] = go;
            if (source.transform is RectTransform) go.AddComponent<RectTransform>();
            var (st, t) = (source.transform, go.transform);
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            if (st is RectTransform sr && t is RectTransform r) (r.anchoredPosition, r.sizeDelta) = (sr.anchoredPosition, sr.sizeDelta);
            map[st] = t;
            foreach (var c in source.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                Engine.Added(copy);
                map[c] = copy;
            }
            foreach (var child in st.children)
                CloneObject(child.gameObject, map).transform.SetParent(t, false);
            return go;
        }

        // Copy of the component's serialized fields (public or [SerializeField], and the stand-ins' property values) and
        // Behaviour.enabled, sharing no mutable data with the original: references into the cloned hierarchy remapped to
        // their clones, other objects (assets) shared; arrays, lists and [Serializable] plain objects copied, their
        // elements and fields likewise; a UnityEvent is the clone's own. Other fields keep their initial values, as in the engine.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabled0 = b.enabled0;
            for (var type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component) && type != typeof(Transform); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && (f.IsPublic || f.Name.StartsWith("<") || f.IsDefined(typeof(SerializeField))))
                        f.SetValue(to, Remap(f.GetValue(from), map, 0));
        }

        // The engine serializes plain classes by value down to a fixed depth.
        const int MaxDepth = 10;

        static object Remap(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var c) ? c : o;
                case Events.UnityEventBase e: return e.CloneForInstantiate();
                case Array a:
                {
                    var copy = (Array)a.Clone();
                    if (a.Rank == 1 && !a.GetType().GetElementType().IsValueType)
                        for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map, depth), i);
                    return copy;
                }
            }
            var type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) copy.Add(Remap(item, map, depth));
                return copy;
            }
            if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type)
                && !(type.Namespace ?? "").StartsWith("System") && depth < MaxDepth)
            {
                object copy;
                try { copy = Activator.CreateInstance(type, true); }
                catch (MissingMethodException) { copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type); }
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                            f.SetValue(copy, Remap(f.GetValue(value), map, depth + 1));
                return copy;
            }
            return value;
        }
    }

    public partial class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.SendIfPresent(so, "Awake");
            Engine.SendIfPresent(so, "OnEnable");
            return so;
        }
    }
}
