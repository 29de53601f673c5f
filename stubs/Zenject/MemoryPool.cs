// Stand-in for Zenject's memory pools (library not present): MemoryPool<T> with Spawn and Despawn; MonoMemoryPool<T>
// keeps pooled components' GameObjects inactive until spawned. Items come from the binding's prefab through the
// container (so they are injected); WithInitialSize makes that many when the pool is first resolved.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    public abstract class MemoryPool<TValue>
    {
        private readonly Stack<TValue> _inactive = new Stack<TValue>();
        private Func<TValue> _create;

        internal void Initialize(Func<TValue> create, int initialSize)
        {
            _create = create;
            for (int i = 0; i < initialSize; i++)
                _inactive.Push(Create());
        }

        public TValue Spawn()
        {
            var item = _inactive.Count > 0 ? _inactive.Pop() : Create();
            OnSpawned(item);
            return item;
        }

        public void Despawn(TValue item)
        {
            OnDespawned(item);
            _inactive.Push(item);
        }

        private TValue Create()
        {
            var item = _create();
            OnCreated(item);
            return item;
        }

        protected virtual void OnCreated(TValue item) { }
        protected virtual void OnSpawned(TValue item) { }
        protected virtual void OnDespawned(TValue item) { }
    }

    public class MonoMemoryPool<TValue> : MemoryPool<TValue> where TValue : Component
    {
        protected override void OnCreated(TValue item) => item.gameObject.SetActive(false);
        protected override void OnSpawned(TValue item) => item.gameObject.SetActive(true);
        protected override void OnDespawned(TValue item) => item.gameObject.SetActive(false);
    }
}
