// Stand-in for UnityEngine.GameObject (engine not present): components, active state, tags, Find, messages, prefab assets.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool isAsset;
        internal SceneData sceneData;
        Transform tr;

        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// No range check is made here, while Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            tr = new Transform();
            tr.gameObjectField = this;
            components.Add(tr);
            if (!asset) { Engine.objects.Add(this); sceneData = SceneManager.SceneForNew(); }
        }

        /// <summary>A prefab asset: in no scene, no lifecycle, not found by Find, until Instantiate'd.</summary>
        public static GameObject CreatePrefab(string name) => new GameObject(name, true);

        public Transform transform => tr;
        public GameObject gameObject => this;
        public Scene scene => new Scene(sceneData?.handle ?? 0);
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => !destroyed && activeSelfField && (tr.parentT == null || tr.parentT.gameObject.activeInHierarchy);
        internal bool Live => !isAsset && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            activeSelfField = value;
            Engine.RefreshTree(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        internal void SetScene(SceneData sd)
        {
            sceneData = sd;
            foreach (var c in tr.children) c.gameObject.SetScene(sd);
        }

        internal void MarkAsset()
        {
            if (!isAsset) { isAsset = true; sceneData = null; Engine.objects.Remove(this); }
            foreach (var c in tr.children) c.gameObject.MarkAsset();
        }

        internal void ReplaceTransform(Transform nt)
        {
            nt.gameObjectField = this;
            nt.CopyLocal(tr);
            nt.parentT = tr.parentT;
            if (nt.parentT != null) nt.parentT.children[nt.parentT.children.IndexOf(tr)] = nt;
            nt.children.AddRange(tr.children);
            foreach (var c in nt.children) c.parentT = nt;
            tr.children.Clear(); tr.parentT = null; tr.destroyed = true;
            components[components.IndexOf(tr)] = nt;
            tr = nt;
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return tr;
            // DisallowMultipleComponent is not checked, so a second copy of such a script is
            // added; Unity refuses the second copy and logs an error.
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var r in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (r != null && !r.IsAbstract && r != typeof(Transform) && GetComponent(r) == null) AddComponent(r);
            return AddComponentRaw(componentType);
        }

        internal Component AddComponentRaw(Type t)
        {
            if (t == typeof(RectTransform))
            {
                if (!(tr is RectTransform)) ReplaceTransform(new RectTransform());
                return tr;
            }
            Component c;
            try { c = (Component)Activator.CreateInstance(t, true); }
            catch (System.Reflection.TargetInvocationException e) { throw e.InnerException ?? e; }
            catch (MissingMethodException)
            {
                // A script whose only constructor takes params/optional arguments is built as `new T()` would be;
                // one whose constructors all need arguments is made without running any, as the engine does.
                var ctor = t.GetConstructors(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                    .FirstOrDefault(k => k.GetParameters().All(p => p.IsOptional || p.IsDefined(typeof(ParamArrayAttribute), false)));
                c = ctor == null ? (Component)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t)
                    : (Component)ctor.Invoke(ctor.GetParameters().Select(p => p.IsOptional ? p.DefaultValue : Array.CreateInstance(p.ParameterType.GetElementType(), 0)).ToArray());
                // The engine's own part (instance id, enabled) is made all the same.
                if (ctor == null)
                {
                    var engine = t;
                    while (engine.Assembly != typeof(Object).Assembly) engine = engine.BaseType;
                    engine.GetConstructor(Type.EmptyTypes).Invoke(c, null);
                }
            }
            c.gameObjectField = this;
            if (c is MonoBehaviour) InitSerialized(c);
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { foreach (var c in components) if (!c.destroyed && c is T t) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c; return null; }
        public Component GetComponent(string type) { foreach (var c in components) if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c; return null; }
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var c in tr.children.ToArray())
                foreach (var g in c.gameObject.Tree(includeInactive)) yield return g;
        }
        IEnumerable<GameObject> Ancestry(bool includeInactive)
        {
            for (var t = tr; t != null; t = t.parentT)
                if (includeInactive || t.gameObject.activeInHierarchy) yield return t.gameObject;
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => Tree(includeInactive).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive) => Tree(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Tree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) => Tree(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
        public T GetComponentInParent<T>() => Ancestry(false).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
        public Component GetComponentInParent(Type type) => Ancestry(false).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive) => Ancestry(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();

        // ---- find ----
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            var parts = name.Split('/');
            bool rooted = name.StartsWith("/");
            if (rooted) parts = parts.Skip(1).ToArray();
            foreach (var go in Engine.objects.ToArray())
            {
                if (!go.Live || go.name != parts[parts.Length - 1]) continue;
                var t = go.tr; bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.parentT;
                    ok = t != null && t.name == parts[i];
                }
                if (ok && (!rooted || t.parentT == null)) return go;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// A tag that was never defined just yields null or an empty array in these finders, unlike
        /// Unity, which throws a UnityException.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.Live && g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => g.Live && g.tag == tag).ToArray();

        // ---- messages ----
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Engine.Send(new[] { this }, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!Engine.Send(Tree(false).ToArray(), methodName, parameter) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
    }
}
