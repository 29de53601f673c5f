// Stand-in for UnityEngine.Events (engine not present): UnityAction delegates and UnityEvent listener lists.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    /// <summary>Listener list; Invoke walks a snapshot, so adding or removing while invoking is safe.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> _calls = new List<Delegate>();
        protected void AddCall(Delegate d) { if (d != null) _calls.Add(d); }
        protected void RemoveCall(Delegate d) { _calls.RemoveAll(x => x.Equals(d)); }
        protected Delegate[] Calls() { return _calls.ToArray(); }
        public void RemoveAllListeners() { _calls.Clear(); }
        /// <summary>
        /// Always 0 in this stub, since it keeps no Inspector-set listeners, whereas Unity counts
        /// the persistent listeners.
        /// </summary>
        public int GetPersistentEventCount() { return 0; }
        public int ListenerCount { get { return _calls.Count; } }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { foreach (UnityAction a in Calls()) a(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 a0) { foreach (UnityAction<T0> a in Calls()) a(a0); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }
        public void Invoke(T0 a0, T1 a1) { foreach (UnityAction<T0, T1> a in Calls()) a(a0, a1); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveCall(call); }
        public void Invoke(T0 a0, T1 a1, T2 a2) { foreach (UnityAction<T0, T1, T2> a in Calls()) a(a0, a1, a2); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) { RemoveCall(call); }
        public void Invoke(T0 a0, T1 a1, T2 a2, T3 a3) { foreach (UnityAction<T0, T1, T2, T3> a in Calls()) a(a0, a1, a2, a3); }
    }
}
