// Stand-in for the Unity engine (UnityEngine.SceneManagement): Scene and SceneManager over the builders the host registers. Not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public partial struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static partial class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();   // build index = registration order
        static Scene active = new Scene { name = "", buildIndex = -1 };
        static int pendingIndex = -1;
        static AsyncOperation pendingOp;
        static readonly List<AsyncOperation> replacedOps = new List<AsyncOperation>();
        static bool inFrame;

        public static Scene GetActiveScene() => active;

        // Loads at once outside a frame; from a script during a frame, at the start of the next frame.
        public static void LoadScene(string sceneName)
        {
            if (Valid(Index(sceneName), sceneName)) LoadScene(Index(sceneName));
        }
        public static void LoadScene(int sceneBuildIndex)
        {
            if (!Valid(sceneBuildIndex, "#" + sceneBuildIndex)) return;
            if (inFrame) Replace(sceneBuildIndex, null);
            else Load(sceneBuildIndex);
        }

        // The load happens at the start of the next frame; then isDone is true.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            int index = Index(sceneName);
            if (!Valid(index, sceneName)) return null;
            var op = new AsyncOperation();
            Replace(index, op);
            return op;
        }

        // A load asked for later in the frame replaces a pending one; the replaced operation is reported done
        // when the load that replaced it happens, so no caller waits on it for ever.
        static void Replace(int index, AsyncOperation op)
        {
            if (pendingOp != null) replacedOps.Add(pendingOp);
            (pendingIndex, pendingOp) = (index, op);
        }

        static int Index(string name) => scenes.FindIndex(s => s.name == name);

        static bool Valid(int index, string label)
        {
            if (index >= 0 && index < scenes.Count) return true;
            Debug.LogError($"Scene '{label}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return false;
        }

        static void Load(int index)
        {
            Engine.DestroyScene();
            Engine.Build(scenes[index].build);   // Awake/OnEnable for the whole new scene run when it returns
            active = new Scene { name = scenes[index].name, buildIndex = index };
        }

        internal static void Register(string name, Action build) => scenes.Add((name, build));

        internal static void LoadPending(bool frameStarts)
        {
            inFrame = frameStarts;
            if (!frameStarts || pendingIndex < 0) return;
            var (index, op, replaced) = (pendingIndex, pendingOp, replacedOps.ToArray());
            (pendingIndex, pendingOp) = (-1, null);
            replacedOps.Clear();
            Load(index);
            if (op != null) op.isDone = true;
            foreach (var r in replaced) r.isDone = true;
        }

        internal static void Clear()
        {
            scenes.Clear();
            active = new Scene { name = "", buildIndex = -1 };
            (pendingIndex, pendingOp, inFrame) = (-1, null, false);
            replacedOps.Clear();
        }
    }
}
