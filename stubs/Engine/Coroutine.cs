// Engine stand-in: UnityEngine.Coroutine, WaitForSeconds and AsyncOperation, and the coroutine runner.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A running routine. A yield of null or any other value waits a frame; WaitForSeconds waits
    /// scaled time; an AsyncOperation or Coroutine waits until it is done; an IEnumerator runs
    /// nested, at once.
    /// </summary>
    public sealed class Coroutine
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        float until = float.MinValue;
        AsyncOperation op;
        Coroutine inner;
        int frame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        /// <summary>Runs to the next yield, unless it already ran this frame or is still waiting.</summary>
        internal void Step()
        {
            if (done || frame == EngineHost.frameCount || Time.time < until || (op != null && !op.isDone) || (inner != null && !inner.done)) return;
            frame = EngineHost.frameCount;
            until = float.MinValue;
            op = null;
            inner = null;
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { EngineHost.Report(e); done = true; return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds w: until = Time.time + w.seconds; return;
                    case AsyncOperation a: op = a; return;
                    case Coroutine c: inner = c; return;
                    case IEnumerator e: stack.Push(e); break;
                    default: return;
                }
            }
        }

        /// <summary>One pass of every coroutine, after Update.</summary>
        internal static void StepAll()
        {
            foreach (var co in all.ToList()) co.Step();
            all.RemoveAll(c => c.done);
        }
    }

    /// <summary>Waits the given seconds of scaled time.</summary>
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Work that finishes over several frames (a scene load, a web request): the runner that owns
    /// it sets progress and isDone.
    /// </summary>
    public class AsyncOperation
    {
        internal AsyncOperation() { }
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}
