// Stand-in for Zenject's signals (library not present): Signal<params..., TDerived> with Listen, Unlisten and Fire.
// A signal is one object per container once declared with DeclareSignal<T>(); Fire calls the listeners added so far,
// in the order they were added (a listener may Unlisten while the signal fires).
using System;
using System.Collections.Generic;

namespace Zenject
{
    public interface ISignal { }

    public abstract class SignalBase<THandler> : ISignal where THandler : Delegate
    {
        private readonly List<THandler> _listeners = new List<THandler>();

        public void Listen(THandler listener)
        {
            _listeners.Add(listener);
        }

        public void Unlisten(THandler listener)
        {
            _listeners.Remove(listener);
        }

        protected void Each(Action<THandler> call)
        {
            foreach (var listener in _listeners.ToArray())
                call(listener);
        }
    }

    public abstract class Signal<TParam1, TDerived> : SignalBase<Action<TParam1>>
    {
        public void Fire(TParam1 p1) => Each(l => l(p1));
    }

    public abstract class Signal<TParam1, TParam2, TDerived> : SignalBase<Action<TParam1, TParam2>>
    {
        public void Fire(TParam1 p1, TParam2 p2) => Each(l => l(p1, p2));
    }

    public abstract class Signal<TParam1, TParam2, TParam3, TDerived> : SignalBase<Action<TParam1, TParam2, TParam3>>
    {
        public void Fire(TParam1 p1, TParam2 p2, TParam3 p3) => Each(l => l(p1, p2, p3));
    }
}
