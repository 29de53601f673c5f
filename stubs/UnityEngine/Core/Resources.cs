// Stand-in for UnityEngine.Resources, TextAsset and ScriptableObject (engine not present): reads dataPath/Resources; art is a named placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] data = new byte[0];
        public TextAsset() { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal static TextAsset FromFile(string file, string name) => new TextAsset { data = File.ReadAllBytes(file), name = name };
        public byte[] bytes => data;
        public string text
        {
            get
            {
                bool bom = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF;
                return bom ? Encoding.UTF8.GetString(data, 3, data.Length - 3) : Encoding.UTF8.GetString(data);
            }
        }
        public override string ToString() => text;
    }

    public class ScriptableObject : Object
    {
        internal static readonly List<ScriptableObject> live = new List<ScriptableObject>();
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            InitSerialized(so);
            Register(so);
            SendMessage(so, "Awake");
            SendMessage(so, "OnEnable");
            return so;
        }
        internal static void Register(ScriptableObject so) { if (!live.Contains(so)) live.Add(so); }
        internal static void SendMessage(ScriptableObject so, string name)
        {
            var m = Engine.FindMethod(so.GetType(), name, 0);
            if (m == null) return;
            try { m.Invoke(so, System.Reflection.BindingFlags.DoNotWrapExceptions, null, null, null); }
            catch (Exception e) { Debug.LogException(e, so); }
        }
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static readonly string[] textExt = { ".txt", ".json", ".xml", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt" };

        internal static void ClearCache() => cache.Clear();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            if (path == null) return null;
            path = path.Replace('\\', '/').Trim('/');
            var file = Find(path, false);
            // Only TextAsset loads need a file here: GameObject, ScriptableObject and other
            // concrete non-component types give a new named placeholder, and an untyped path with
            // no file is treated as a GameObject, while Unity returns null when no asset exists at
            // the path.
            if (type == typeof(Object))
                type = file != null && textExt.Contains(Path.GetExtension(file).ToLowerInvariant()) ? typeof(TextAsset) : typeof(GameObject);
            if (cache.TryGetValue((path, type), out var hit) && hit) return hit;
            var name = path.Substring(path.LastIndexOf('/') + 1);
            Object made;
            if (typeof(TextAsset).IsAssignableFrom(type)) made = file == null ? null : TextAsset.FromFile(file, name);
            else if (type == typeof(GameObject)) made = GameObject.CreatePrefab(name);
            else if (typeof(Component).IsAssignableFrom(type)) made = (Load(path, typeof(GameObject)) as GameObject)?.GetComponent(type);
            else if (typeof(ScriptableObject).IsAssignableFrom(type)) { made = type.IsAbstract ? null : ScriptableObject.CreateInstance(type); if (made) made.name = name; }
            else
            {
                try { made = type.IsAbstract ? null : (Object)Activator.CreateInstance(type, true); }
                catch (MissingMethodException) { made = null; }
                if (made) made.name = name;
            }
            if (made) cache[(path, type)] = made;
            return made;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            path = (path ?? "").Replace('\\', '/').Trim('/');
            var dir = Find(path, true);
            if (dir == null) return Find(path, false) != null ? new[] { Load<T>(path) }.Where(x => x).ToArray() : new T[0];
            var root = Path.Combine(Application.dataPath, "Resources");
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")).OrderBy(f => f)
                .Select(f => Path.GetRelativePath(root, Path.Combine(Path.GetDirectoryName(f), Path.GetFileNameWithoutExtension(f))).Replace('\\', '/'))
                .Select(p => Load<T>(p)).Where(x => x).ToArray();
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        /// <summary>
        /// The asset is loaded synchronously and the request is already done on return, while
        /// Unity's LoadAsync completes over later frames.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest { asset = Load(path, type), isDone = true };
        /// <summary>
        /// Nothing is unloaded here, while Unity's UnloadUnusedAssets frees assets that are no
        /// longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };

        // Case-insensitive lookup under dataPath/Resources, as Unity's asset paths are.
        static string Find(string path, bool directory)
        {
            var cur = Path.Combine(Application.dataPath, "Resources");
            if (!Directory.Exists(cur)) return null;
            var parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return directory ? cur : null;
            for (int i = 0; i < parts.Length - 1; i++)
            {
                cur = Directory.GetDirectories(cur).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
                if (cur == null) return null;
            }
            var last = parts[parts.Length - 1];
            if (directory) return Directory.GetDirectories(cur).FirstOrDefault(d => string.Equals(Path.GetFileName(d), last, StringComparison.OrdinalIgnoreCase));
            var files = Directory.GetFiles(cur).Where(f => !f.EndsWith(".meta")).OrderBy(f => f).ToArray();
            return files.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == last)
                ?? files.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase))
                ?? files.FirstOrDefault(f => string.Equals(Path.GetFileName(f), last, StringComparison.OrdinalIgnoreCase));
        }
    }
}
