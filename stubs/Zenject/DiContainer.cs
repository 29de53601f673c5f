// Stand-in for Zenject's DiContainer (library not present): a small working container for the binding forms src uses.
//
// Bind<T>() [.To<C>()] [.FromInstance(x) | .FromNewComponentOnNewGameObject() [.UnderTransform(t)]] [.AsSingle()] [.NonLazy()];
// without AsSingle a binding makes a new object at each resolve (FromInstance always gives its instance). AsSingle
// shares one object per concrete type in the container, so Bind<C>().AsSingle() and Bind<I>().To<C>().AsSingle() give the
// same object. A List<T> dependency receives every binding of T. An unresolved type is looked up in the parent container;
// an unbound MonoBehaviour type is then found in the context's scene (inactive objects too) or among live objects.
// Objects made by the container are injected at creation: constructor, then [Inject] fields and properties, then [Inject]
// methods (base class first). A singleton is stored before its members are injected, so field cycles resolve.
// New components and prefab copies are injected while their GameObject is inactive, then activated (Awake/OnEnable
// then see their injected values).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message) { }
    }

    public class DiContainer
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly Dictionary<Type, object> _singletons = new Dictionary<Type, object>();
        private readonly HashSet<Type> _constructing = new HashSet<Type>();
        private readonly HashSet<object> _injected = new HashSet<object>(ReferenceEqualityComparer.Instance);

        public DiContainer ParentContainer { get; private set; }

        /// <summary>The GameObject whose scene is searched for unbound MonoBehaviour types (a SceneContext's).</summary>
        internal GameObject ContextObject;

        public DiContainer() : this(null) { }

        public DiContainer(DiContainer parent)
        {
            ParentContainer = parent;
            Bind<DiContainer>().FromInstance(this);
        }

        public Binding Bind<TContract>()
        {
            var binding = new Binding(typeof(TContract));
            _bindings.Add(binding);
            return binding;
        }

        public void DeclareSignal<TSignal>() where TSignal : ISignal
        {
            Bind<TSignal>().AsSingle();
        }

        public MemoryPoolBinder BindMemoryPool<TItem, TPool>() where TItem : Component where TPool : MemoryPool<TItem>, new()
        {
            var binding = Bind<TPool>().AsSingle();
            var binder = new MemoryPoolBinder();
            binding.Factory = () =>
            {
                if (binder.Prefab == null)
                    throw new ZenjectException("Memory pool " + typeof(TPool).Name + " has no prefab.");
                var pool = new TPool();
                pool.Initialize(() => InstantiatePrefab(binder.Prefab).GetComponent<TItem>(), binder.InitialSize);
                return pool;
            };
            return binder;
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        public object Resolve(Type type)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in ResolveAll(type.GetGenericArguments()[0]))
                    list.Add(item);
                return list;
            }
            for (var c = this; c != null; c = c.ParentContainer)
            {
                // The first matching binding is used; Zenject throws when several bindings match a
                // resolve that expects one.
                var binding = c._bindings.FirstOrDefault(b => b.Contract == type);
                if (binding != null)
                    return c.Provide(binding);
            }
            // Zenject has no such fallback: an unbound type throws there even when such a
            // component is in the scene.
            if (typeof(MonoBehaviour).IsAssignableFrom(type))
            {
                for (var c = this; c != null; c = c.ParentContainer)
                {
                    var found = c.FindInScene(type);
                    if (found != null)
                        return found;
                }
                var live = UnityEngine.Object.FindObjectOfType(type);
                if (live != null)
                    return live;
            }
            throw new ZenjectException("Unable to resolve type " + type.FullName + ".");
        }

        public T Instantiate<T>(IEnumerable<object> extraArgs = null)
        {
            return (T)Create(typeof(T), extraArgs == null ? new List<object>() : extraArgs.ToList());
        }

        public T InstantiateComponent<T>(GameObject gameObject) where T : Component
        {
            var component = gameObject.AddComponent<T>();
            Inject(component);
            return component;
        }

        public GameObject InstantiatePrefab(UnityEngine.Object prefab)
        {
            var source = prefab as GameObject ?? ((Component)prefab).gameObject;
            bool wasActive = source.activeSelf;
            source.SetActive(false);
            var copy = (GameObject)UnityEngine.Object.Instantiate(source);
            source.SetActive(wasActive);
            foreach (var behaviour in copy.GetComponentsInChildren<MonoBehaviour>(true))
                Inject(behaviour);
            copy.SetActive(wasActive);
            return copy;
        }

        /// <summary>Injects [Inject] fields, properties and methods of an existing object.</summary>
        public void Inject(object target, IEnumerable<object> extraArgs = null)
        {
            _injected.Add(target);
            var args = extraArgs == null ? new List<object>() : extraArgs.ToList();
            var chain = new List<Type>();
            for (var t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
                chain.Insert(0, t);
            foreach (var t in chain)
            {
                foreach (var field in t.GetFields(Members).Where(f => f.IsDefined(typeof(InjectAttribute), true)))
                    field.SetValue(target, Argument(field.FieldType, args));
                foreach (var prop in t.GetProperties(Members).Where(p => p.IsDefined(typeof(InjectAttribute), true)))
                    prop.SetValue(target, Argument(prop.PropertyType, args));
            }
            foreach (var t in chain)
                foreach (var method in t.GetMethods(Members).Where(m => m.IsDefined(typeof(InjectAttribute), true)))
                    method.Invoke(target, BindingFlags.DoNotWrapExceptions, null,
                        method.GetParameters().Select(p => Argument(p.ParameterType, args)).ToArray(), null);
        }

        internal bool WasInjected(object target)
        {
            return _injected.Contains(target);
        }

        /// <summary>Creates every NonLazy binding (in the order bound).</summary>
        internal void ResolveNonLazy()
        {
            foreach (var binding in _bindings.ToList())
                if (binding.IsNonLazy)
                    Provide(binding);
        }

        /// <summary>Disposes what the IDisposable bindings have already made.</summary>
        internal void DisposeAll()
        {
            foreach (var binding in _bindings.Where(b => b.Contract == typeof(IDisposable)))
            {
                object made = binding.HasInstance ? binding.Instance : _singletons.GetValueOrDefault(binding.Concrete);
                if (made != null)
                    ((IDisposable)made).Dispose();
            }
        }

        private IEnumerable<object> ResolveAll(Type type)
        {
            for (var c = this; c != null; c = c.ParentContainer)
                foreach (var binding in c._bindings.Where(b => b.Contract == type).ToList())
                    yield return c.Provide(binding);
        }

        private object Provide(Binding binding)
        {
            if (binding.HasInstance)
                return binding.Instance;
            object single;
            if (binding.IsSingle && _singletons.TryGetValue(binding.Concrete, out single))
                return single;
            if (binding.Factory != null)
                return _singletons[binding.Concrete] = binding.Factory();
            if (binding.NewGameObject)
            {
                var go = new GameObject(binding.Concrete.Name);
                go.SetActive(false);
                if (binding.Parent != null)
                    go.transform.SetParent(binding.Parent, false);
                else if (ContextObject != null)
                {
                    // Made in the context's scene, not in whatever scene is active.
                    go.transform.SetParent(ContextObject.transform, false);
                    go.transform.SetParent(null, false);
                }
                var component = go.AddComponent(binding.Concrete);
                if (binding.IsSingle)
                    _singletons[binding.Concrete] = component;
                Inject(component);
                go.SetActive(true);
                return component;
            }
            return Create(binding.Concrete, new List<object>(), binding.IsSingle);
        }

        private object Create(Type type, List<object> args, bool single = false)
        {
            if (typeof(Component).IsAssignableFrom(type))
                throw new ZenjectException("Components are made with InstantiateComponent or a GameObject binding: " + type.Name);
            if (!_constructing.Add(type))
                throw new ZenjectException("Circular constructor dependency on " + type.FullName + ".");
            object instance;
            try
            {
                var ctor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .OrderByDescending(c => c.IsDefined(typeof(InjectAttribute), true))
                    .ThenByDescending(c => c.GetParameters().Length).FirstOrDefault();
                if (ctor == null)
                    throw new ZenjectException("No constructor on " + type.FullName + ".");
                instance = ctor.Invoke(BindingFlags.DoNotWrapExceptions, null,
                    ctor.GetParameters().Select(p => Argument(p.ParameterType, args)).ToArray(), null);
            }
            finally
            {
                _constructing.Remove(type);
            }
            if (single)
                _singletons[type] = instance;
            Inject(instance, args);
            return instance;
        }

        // An extra argument of a fitting type is used (once) before the container is asked.
        private object Argument(Type type, List<object> args)
        {
            int i = args.FindIndex(a => a != null && type.IsInstanceOfType(a));
            if (i < 0)
                return Resolve(type);
            object arg = args[i];
            args.RemoveAt(i);
            return arg;
        }

        private object FindInScene(Type type)
        {
            if (ContextObject == null)
                return null;
            foreach (var root in ContextObject.scene.GetRootGameObjects())
            {
                var found = root.GetComponentsInChildren(type, true).FirstOrDefault();
                if (found != null)
                    return found;
            }
            return null;
        }
    }

    /// <summary>One binding, filled in by its fluent calls.</summary>
    public class Binding
    {
        internal readonly Type Contract;
        internal Type Concrete;
        internal object Instance;
        internal bool HasInstance, NewGameObject, IsSingle, IsNonLazy;
        internal Transform Parent;
        internal Func<object> Factory;

        internal Binding(Type contract)
        {
            Contract = Concrete = contract;
        }

        /// <summary>
        /// Accepts any type; Zenject constrains TConcrete to derive from the contract, so a
        /// mismatch that fails to compile there only fails as a cast at resolve here.
        /// </summary>
        public Binding To<TConcrete>()
        {
            Concrete = typeof(TConcrete);
            return this;
        }

        public Binding FromInstance(object instance)
        {
            Instance = instance;
            HasInstance = true;
            return this;
        }

        public Binding FromNewComponentOnNewGameObject()
        {
            NewGameObject = true;
            return this;
        }

        public Binding UnderTransform(Transform parent)
        {
            Parent = parent;
            return this;
        }

        public Binding AsSingle()
        {
            IsSingle = true;
            return this;
        }

        public Binding NonLazy()
        {
            IsNonLazy = true;
            return this;
        }
    }

    public class MemoryPoolBinder
    {
        internal int InitialSize;
        internal UnityEngine.Object Prefab;

        public MemoryPoolBinder WithInitialSize(int size)
        {
            InitialSize = size;
            return this;
        }

        public MemoryPoolBinder FromComponentInNewPrefab(UnityEngine.Object prefab)
        {
            Prefab = prefab;
            return this;
        }
    }
}
