// Stand-in for the Unity engine (UnityEngine): the player loop (Engine is a stand-in-only handle: frames, scenes, reset) and message dispatch. Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();   // creation order
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        static int deferDepth;

        // ---- stand-in API ----

        // One frame of realSeconds: Start, Update, coroutines, triggers, animators, LateUpdate, destroys.
        public static void Step(float realSeconds)
        {
            Time.BeginFrame(realSeconds);
            Input.BeginFrame();
            SceneManager.LoadPending(true);
            behaviours.RemoveAll(b => b.destroyed);
            var doomed = new HashSet<Object>(destroyQueue.Where(d => d.time <= Time.time).Select(d => d.obj));
            foreach (var b in behaviours.ToList())   // a script destroyed before its first frame (in Awake, say) never starts
                if (b.live && !b.started && !b.destroyed && !doomed.Contains(b)
                    && !b.transform.SelfAndAncestors().Any(t => doomed.Contains(t.gameObject))) { b.started = true; Call(b, "Start"); }
            foreach (var b in behaviours.ToList())
                if (b.live && b.started && !b.destroyed) Call(b, "Update");
            coroutines.RemoveAll(c => c.done);
            foreach (var c in coroutines.ToList())
                if (!c.owner.destroyed) c.Advance();
            // Triggers are checked once a frame, after Update and the coroutines, and FixedUpdate
            // is never sent; Unity runs physics and its trigger messages in fixed steps before
            // Update.
            Physics2D.StepTriggers();
            Animator.StepAll(Time.deltaTime);
            foreach (var b in behaviours.ToList())
                if (b.live && b.started && !b.destroyed) Call(b, "LateUpdate");
            DestroyDue();
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            Input.EndFrame();
            SceneManager.LoadPending(false);
        }

        public static void Run(float seconds, float fps = 60)
        {
            for (int i = 0, n = (int)Math.Round(seconds * fps); i < n; i++) Step(1f / fps);
        }

        // Destroys every object (kept ones too) at once; clears scenes, input, time and trigger contacts; PlayerPrefs reload from their file.
        public static void Reset()
        {
            foreach (var go in GameObject.all.Where(g => g.transform.parent is null).ToList()) DestroyNow(go);
            GameObject.all.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            deferDepth = 0;
            SceneManager.Clear();
            Input.Clear();
            Time.Clear();
            PlayerPrefs.Unload();
            Application.quitRequested = false;
            Screen.Clear();
            Physics2D.Clear();
        }

        public static void RegisterScene(string name, Action build) => SceneManager.Register(name, build);

        // Runs build with Awake/OnEnable deferred until it returns, as when a scene is read.
        public static void Build(Action build)
        {
            using (Deferred()) build();
        }

        public static void SendApplicationPause(bool paused)
        {
            var live = behaviours.Where(b => b.awoken && !b.destroyed && b.gameObject.activeInHierarchy).ToList();
            var (first, second) = paused ? ("OnApplicationFocus", "OnApplicationPause") : ("OnApplicationPause", "OnApplicationFocus");
            foreach (var b in live) Call(b, first, false);
            foreach (var b in live) Call(b, second, true);
        }

        // ---- lifecycle ----

        internal static IDisposable Deferred()
        {
            deferDepth++;
            return new EndDeferral();
        }

        sealed class EndDeferral : IDisposable
        {
            public void Dispose()
            {
                if (--deferDepth > 0) return;
                foreach (var root in GameObject.all.Where(g => g.transform.parent is null).ToList())
                    foreach (var t in root.transform.SelfAndDescendants())
                        if (t.gameObject.activeInHierarchy)
                            foreach (var b in t.gameObject.components.OfType<MonoBehaviour>().ToList()) Wake(b);
            }
        }

        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            behaviours.Add(b);
            if (deferDepth == 0 && b.gameObject.activeInHierarchy) Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            Refresh(b);
        }

        // Calls OnEnable/OnDisable when a script's "enabled and active in hierarchy" changes.
        internal static void Refresh(Behaviour behaviour)
        {
            if (!(behaviour is MonoBehaviour b) || !b.awoken || b.destroyed) return;
            bool want = b.enabled0 && b.gameObject.activeInHierarchy;
            if (want == b.live) return;
            b.live = want;
            Call(b, want ? "OnEnable" : "OnDisable");
        }

        // Applies a change to go's activity or parent, then wakes, enables or disables the scripts below it.
        internal static void ChangingActivity(GameObject go, Action change)
        {
            change();
            foreach (var t in go.transform.SelfAndDescendants().ToList())
            {
                bool active = t.gameObject.activeInHierarchy;
                foreach (var b in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    if (active && (deferDepth == 0 || b.awoken)) Wake(b);
                    else if (!active) { Refresh(b); StopCoroutines(b); }
                }
            }
        }

        static void StopCoroutines(MonoBehaviour b)
        {
            foreach (var c in coroutines) if (c.owner == b) c.done = true;
        }

        internal static void QueueDestroy(Object obj, float time) => destroyQueue.Add((obj, time));

        static void DestroyDue()
        {
            for (int i = 0; i < destroyQueue.Count; i++)
            {
                var (obj, time) = destroyQueue[i];
                if (time > Time.time) continue;
                destroyQueue.RemoveAt(i--);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            if (obj is GameObject go)
            {
                var all = go.transform.SelfAndDescendants().Select(t => t.gameObject).ToList();
                var scripts = all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
                foreach (var b in scripts) if (b.live) { b.live = false; Call(b, "OnDisable"); }
                foreach (var b in scripts) { StopCoroutines(b); if (b.awoken) Call(b, "OnDestroy"); }
                go.transform.parent?.children.Remove(go.transform);
                foreach (var g in all)
                {
                    foreach (var c in g.components) c.destroyed = true;
                    g.destroyed = true;
                    GameObject.all.Remove(g);
                }
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    if (b.live) { b.live = false; Call(b, "OnDisable"); }
                    StopCoroutines(b);
                    if (b.awoken) Call(b, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        // Scene change: every object not kept by DontDestroyOnLoad goes at once.
        internal static void DestroyScene()
        {
            foreach (var go in GameObject.all.Where(g => g.transform.parent is null && !g.keptOnLoad).ToList()) DestroyNow(go);
        }

        // ---- messages, by reflection, any visibility, walking base types ----

        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Methods(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            var list = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
            return methods[(type, name)] = list.ToArray();
        }

        // Calls the message on target if it has it (with a value: the one-parameter form, else the parameterless one);
        // true if it had it. A thrown exception is logged and the frame goes on, as in the engine.
        internal static bool Call(object target, string name, object value = null)
        {
            var candidates = Methods(target.GetType(), name);
            var m = candidates.FirstOrDefault(x => x.GetParameters().Length == (value is null ? 0 : 1))
                ?? candidates.FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m is null) return false;
            try
            {
                var result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value });
                // Any message returning an IEnumerator runs as a coroutine here, Awake and Update
                // included; Unity does this for Start and some event messages but not for Awake or
                // Update.
                if (result is IEnumerator routine && target is MonoBehaviour b) b.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return true;
        }

        internal static void SendIfPresent(object target, string name) => Call(target, name);

        // SendMessage: every script on the object, disabled ones too.
        internal static bool Send(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
                if (!b.destroyed) received |= Call(b, name, value);
            return received;
        }
    }
}
