// Stand-in for UnityEngine's AssetBundle, AssetBundleManifest and Caching (engine not present): a bundle is a text file listing its scenes and assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundleManifest : Object
    {
        internal Dictionary<string, string[]> deps = new Dictionary<string, string[]>();
        public string[] GetAllAssetBundles() { return deps.Keys.ToArray(); }
        public string[] GetDirectDependencies(string assetBundleName) { string[] d; return deps.TryGetValue(assetBundleName, out d) ? (string[])d.Clone() : new string[0]; }
        public string[] GetAllDependencies(string assetBundleName)
        {
            var all = new List<string>(); var todo = new Stack<string>(GetDirectDependencies(assetBundleName));
            while (todo.Count > 0) { var d = todo.Pop(); if (all.Contains(d)) continue; all.Add(d); foreach (var x in GetDirectDependencies(d)) todo.Push(x); }
            return all.ToArray();
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
        public Object[] allAssets { get; internal set; }
    }

    /// <summary>
    /// Read from a text file: one entry a line; a line ending in ".unity" is a scene path, any other an asset name.
    /// In a manifest bundle an asset line "name: dep1 dep2" lists a bundle and its dependencies.
    /// </summary>
    public class AssetBundle : Object
    {
        private string[] _scenes = new string[0], _assets = new string[0];
        private readonly Dictionary<string, Object> _made = new Dictionary<string, Object>();
        public Object mainAsset { get { return null; } }
        public bool isStreamedSceneAssetBundle { get { return _scenes.Length > 0; } }

        private static AssetBundle Parse(string text, string name)
        {
            var lines = text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).ToArray();
            return new AssetBundle
            {
                name = name,
                _scenes = lines.Where(l => l.EndsWith(".unity", StringComparison.OrdinalIgnoreCase)).ToArray(),
                _assets = lines.Where(l => !l.EndsWith(".unity", StringComparison.OrdinalIgnoreCase)).ToArray(),
            };
        }
        /// <summary>Null (with an error logged) when the file is missing.</summary>
        public static AssetBundle LoadFromFile(string path) { return LoadFromFile(path, 0); }
        /// <summary>
        /// The crc and offset arguments are ignored here, while Unity checks a nonzero crc against
        /// the archive (giving null on a mismatch) and starts reading at offset.
        /// </summary>
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset = 0)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            return Parse(File.ReadAllText(path), Path.GetFileName(path));
        }
        public static AssetBundle LoadFromMemory(byte[] binary, uint crc = 0) { return binary == null ? null : Parse(NetIO.Text(binary), ""); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc = 0) { return Done(new AssetBundleCreateRequest { assetBundle = LoadFromFile(path, crc) }); }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc = 0) { return Done(new AssetBundleCreateRequest { assetBundle = LoadFromMemory(binary, crc) }); }
        /// <summary>
        /// The request is finished before it is returned, where Unity's load requests complete on a
        /// later frame.
        /// </summary>
        private static T Done<T>(T op) where T : AsyncOperation { op.Finish(); return op; }

        public string[] GetAllScenePaths() { return (string[])_scenes.Clone(); }
        public string[] GetAllAssetNames() { return _assets.Select(EntryName).ToArray(); }
        private static string EntryName(string line) { int c = line.IndexOf(':'); return (c >= 0 ? line.Substring(0, c) : line).Trim(); }
        private string Find(string name)
        {
            return _assets.Select(EntryName).FirstOrDefault(a => string.Equals(a, name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(Path.GetFileNameWithoutExtension(a), name, StringComparison.OrdinalIgnoreCase));
        }
        public bool Contains(string name) { return Find(name) != null; }

        /// <summary>A listed asset as a placeholder of the asked type (GameObject for plain Object), the same one each time.</summary>
        public Object LoadAsset(string name, Type type)
        {
            if (type == typeof(AssetBundleManifest) || string.Equals(name, "assetbundlemanifest", StringComparison.OrdinalIgnoreCase))
            {
                var m = new AssetBundleManifest { name = "AssetBundleManifest" };
                foreach (var l in _assets)
                {
                    var e = EntryName(l);
                    if (string.Equals(e, "AssetBundleManifest", StringComparison.OrdinalIgnoreCase)) continue;
                    int c = l.IndexOf(':');
                    m.deps[e] = c < 0 ? new string[0] : l.Substring(c + 1).Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                }
                return m;
            }
            // A null name just gives null here, while Unity throws ArgumentNullException for it.
            var found = Find(name);
            if (found == null) return null;
            // A null type is taken as GameObject here, while Unity throws ArgumentNullException
            // for it.
            if (type == null || type == typeof(Object)) type = typeof(GameObject);
            string key = found + "|" + type.FullName;
            Object o;
            if (_made.TryGetValue(key, out o) && o != null) return o;
            string shortName = Path.GetFileNameWithoutExtension(found);
            // A Component type falls through to null below, while Unity returns that component
            // from the loaded prefab.
            if (type == typeof(GameObject)) o = GameObject.CreatePrefab(shortName);
            else if (typeof(ScriptableObject).IsAssignableFrom(type)) o = ScriptableObject.CreateInstance(type);
            else if (typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type)) o = (Object)Activator.CreateInstance(type, true);
            else return null;
            o.name = shortName;
            return _made[key] = o;
        }
        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { var a = LoadAsset(name, type); return Done(new AssetBundleRequest { asset = a, allAssets = a != null ? new[] { a } : new Object[0] }); }
        public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }
        public Object[] LoadAllAssets(Type type) { return _assets.Select(a => LoadAsset(EntryName(a), type)).Where(o => o != null).ToArray(); }
        public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }
        public T[] LoadAllAssets<T>() where T : Object { return LoadAllAssets(typeof(T)).OfType<T>().ToArray(); }
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var o in _made.Values) if (o != null) DestroyImmediate(o, true);
            _made.Clear();
        }
    }

    public static class Caching
    {
        public static bool enabled = true;
        public static int expirationDelay = 150 * 24 * 3600;
        public static bool ready { get { return true; } }
        /// <summary>Nothing is kept in a cache here, so there is nothing to clean.</summary>
        public static bool CleanCache() { return true; }
        public static bool ClearCache() { return true; }
    }
}
