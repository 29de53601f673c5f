// Stand-in for UnityEngine.Object (engine not present): live-object registry, Unity's null rule, Instantiate/Destroy/Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        /// <summary>
        /// IDs here count up from 1 in creation order, while Unity gives objects created at runtime
        /// negative instance IDs.
        /// </summary>
        internal readonly int id = ++nextId;
        internal bool destroyed;
        string objName = "";

        public virtual string name { get => objName; set => objName = value ?? ""; }
        public int GetInstanceID() => id;
        public override int GetHashCode() => id;
        public override bool Equals(object other) => other is Object o ? this == o : (other == null && !Alive(this));
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b)
        {
            bool an = !Alive(a), bn = !Alive(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        // ---- Instantiate ----
        public static Object Instantiate(Object original) => Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Clone(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object => (T)Clone(original, parent, instantiateInWorldSpace, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, true, position, rotation);

        static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // Objects that are neither GameObjects nor components are copied with
                // MemberwiseClone, so their arrays, lists and nested class instances stay shared
                // between the original and the copy, while Unity's Instantiate gives the copy new
                // instances of its serialized fields.
                var copy = (Object)original.MemberwiseClone();
                typeof(Object).GetField("id", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(copy, ++nextId);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) ScriptableObject.Register(so);
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            Engine.BeginDefer();
            GameObject root;
            try
            {
                root = CloneTree(srcGo, map);
                root.name = srcGo.name + "(Clone)";
                if (srcGo.transform.parent != null) { root.transform.position = srcGo.transform.position; root.transform.rotation = srcGo.transform.rotation; }
                foreach (var kv in map)
                    if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, kv.Value, map);
                var t = root.transform;
                if (parent != null) t.SetParent(parent, worldSpace && pos == null);
                if (pos != null) { t.position = pos.Value; t.rotation = rot.Value; }
            }
            finally { Engine.EndDefer(); }
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            go.activeSelfField = src.activeSelfField;
            go.tag = src.tag; go.layer = src.layer; go.isStatic = src.isStatic;
            map[src] = go;
            foreach (var c in src.components.ToArray())
            {
                if (c.destroyed) continue;
                Component nc;
                if (c is Transform st)
                {
                    if (st is RectTransform && !(go.transform is RectTransform)) go.AddComponent(typeof(RectTransform));
                    nc = go.transform;
                    ((Transform)nc).CopyLocal(st);
                }
                else nc = go.AddComponentRaw(c.GetType());
                if (c is Behaviour b) ((Behaviour)nc).enabledField = b.enabledField;
                map[c] = nc;
            }
            foreach (var ch in src.transform.children.ToArray())
            {
                var cg = CloneTree(ch.gameObject, map);
                cg.transform.SetParent(go.transform, false);
            }
            return go;
        }

        // Unity-style copy: engine stand-in fields all, game fields by serialization rules; refs into the tree remapped.
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly engineAsm = typeof(Object).Assembly;

        internal static FieldInfo[] CopyableFields(Type t)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(t, out var fs)) return fs;
                var list = new List<FieldInfo>();
                for (var cur = t; cur != null && cur != typeof(object) && cur != typeof(Object) && cur != typeof(Component)
                     && cur != typeof(Behaviour) && cur != typeof(MonoBehaviour) && cur != typeof(ScriptableObject); cur = cur.BaseType)
                    foreach (var f in cur.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsNotSerialized) continue;
                        if (f.DeclaringType.Assembly == engineAsm ? typeof(Delegate).IsAssignableFrom(f.FieldType)
                            : !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType)) continue;
                        list.Add(f);
                    }
                return fieldCache[t] = list.ToArray();
            }
        }

        internal static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t == typeof(object)) return false;
            if (t.Assembly == engineAsm && t.IsValueType) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericTypeDefinition;
        }

        // Unity's serializer never leaves a script's serialized string/array/list/[Serializable] field null.
        internal static void InitSerialized(object o, int depth = 0)
        {
            foreach (var f in CopyableFields(o.GetType()))
            {
                var t = f.FieldType;
                if (f.DeclaringType.Assembly == engineAsm || t.IsValueType || typeof(Object).IsAssignableFrom(t) || f.GetValue(o) != null) continue;
                object v = null;
                if (t == typeof(string)) v = "";
                else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                else if (depth < 7)
                {
                    try { v = Activator.CreateInstance(t, true); } catch { }
                    if (v != null && !(v is IList)) InitSerialized(v, depth + 1);
                }
                if (v != null) f.SetValue(o, v);
            }
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in CopyableFields(src.GetType()))
            {
                var v = f.GetValue(src);
                if (v is Delegate || (v is IList && v.GetType().IsGenericType && typeof(Delegate).IsAssignableFrom(v.GetType().GetGenericArguments()[0]))) continue;
                if (v != null && !(v is Object) && !v.GetType().IsValueType && !(v is string) && !(v is IList) && !Serializable(v.GetType()))
                    continue; // engine-internal reference (dictionary, cache...): keep the clone's own
                f.SetValue(dst, CopyValue(v, map, depth));
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (depth > 7) return v;
            if (v is Array arr)
            {
                var na = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in list) nl.Add(CopyValue(e, map, depth + 1));
                return nl;
            }
            if (v.GetType().IsValueType && v.GetType().Assembly == engineAsm) return v;
            object n;
            try { n = Activator.CreateInstance(v.GetType(), true); }
            catch { n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType()); }
            CopyFields(v, n, map, depth + 1);
            return n;
        }

        // ---- Destroy ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!Alive(obj)) return;
            Engine.QueueDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        /// <summary>
        /// allowDestroyingAssets is ignored and the object goes straight to Engine.DestroyNow,
        /// while Unity refuses to destroy an asset and logs an error unless the flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (!Alive(go) || go.isAsset) return;
            go.transform.root.gameObject.SetScene(SceneManagement.SceneManager.DontDestroyScene);
        }

        // ---- Find ----
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => Found(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Found(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Found(type).ToList();
            var arr = (Object[])Array.CreateInstance(type, found.Count);
            for (int i = 0; i < arr.Length; i++) arr[i] = found[i];
            return arr;
        }

        static IEnumerable<Object> Found(Type type)
        {
            foreach (var go in Engine.objects.ToArray())
            {
                if (!Alive(go) || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
            foreach (var so in ScriptableObject.live.ToArray())
                if (Alive(so) && type.IsInstanceOfType(so)) yield return so;
        }
    }
}
