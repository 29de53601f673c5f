// Stand-in for UnityEngine's yield instructions, Coroutine and AsyncOperation (engine not present); the frame loop interprets them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Engine.Wait wait;
        internal int frame;
        internal double until;
        internal Func<bool> poll;
        internal bool done;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        /// <summary>
        /// Starts the clock when the instruction is built, so a kept instance never waits again.
        /// Unity starts it at the first keepWaiting check and resets once the wait ends.
        /// </summary>
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup + 1e-5f < until;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    /// <summary>Other stand-ins complete it by setting isDone/progress (internal setters) or DoneWhen.</summary>
    public class AsyncOperation : YieldInstruction
    {
        volatile bool done;
        internal Func<bool> DoneWhen;
        public bool isDone { get => done || (DoneWhen != null && DoneWhen()); internal set => done = value; }
        public float progress { get => isDone ? 1f : prog; internal set => prog = value; }
        float prog;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        internal void Finish() => isDone = true;
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
