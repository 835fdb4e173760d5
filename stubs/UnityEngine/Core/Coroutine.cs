// Stand-in for the Unity engine (UnityEngine): coroutines and what they yield (Coroutine, WaitForSeconds, AsyncOperation). Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class YieldInstruction { }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public partial class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal bool done;
        internal int lastFrame = -1;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        Func<bool> waiting;   // resume once it answers true

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        // Runs the routine until its next yield; a nested IEnumerator runs inside it, to its end first.
        internal void Advance()
        {
            if (done || lastFrame == Time.frameCount || (waiting != null && !waiting())) return;
            lastFrame = Time.frameCount;
            waiting = null;
            while (!done && stack.Count > 0)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (!more) { stack.Pop(); continue; }
                switch (top.Current)
                {
                    case IEnumerator nested: stack.Push(nested); continue;
                    case WaitForSeconds w: float until = Time.time + w.seconds; waiting = () => Time.time >= until; return;
                    case Coroutine c: if (c.done) continue; waiting = () => c.done; return;
                    case AsyncOperation op: if (op.isDone) continue; waiting = () => op.isDone; return;
                    default: return;   // null or anything else: next frame
                }
            }
            done = true;
        }
    }
}
