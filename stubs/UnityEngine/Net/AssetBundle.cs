// Stand-in for UnityEngine's AssetBundle, AssetBundleManifest, Hash128 and Caching (engine not present). A bundle here
// is a text file: one entry a line; a line ending in ".unity" is a scene path, any other an asset name. In a manifest
// bundle an asset line "name: dep1 dep2" lists a bundle and its dependencies.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public struct Hash128 : IEquatable<Hash128>
    {
        private readonly ulong _a, _b;
        public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3) { _a = ((ulong)u32_0 << 32) | u32_1; _b = ((ulong)u32_2 << 32) | u32_3; }
        private Hash128(ulong a, ulong b) { _a = a; _b = b; }
        public bool isValid { get { return _a != 0 || _b != 0; } }
        public static Hash128 Parse(string hashString)
        {
            var h = (hashString ?? "").PadRight(32, '0');
            ulong a, b;
            if (!ulong.TryParse(h.Substring(0, 16), System.Globalization.NumberStyles.HexNumber, null, out a)
                || !ulong.TryParse(h.Substring(16, 16), System.Globalization.NumberStyles.HexNumber, null, out b)) return default(Hash128);
            return new Hash128(a, b);
        }
        /// <summary>A stable hash of a text (FNV-1a over its UTF-8 bytes, two seeds).</summary>
        internal static Hash128 Of(string s)
        {
            ulong a = 14695981039346656037UL, b = 1099511628211UL * 31;
            foreach (var c in Encoding.UTF8.GetBytes(s ?? "")) { a = (a ^ c) * 1099511628211UL; b = (b ^ c) * 1099511628211UL + 7; }
            return new Hash128(a, b);
        }
        public override string ToString() { return _a.ToString("x16") + _b.ToString("x16"); }
        public bool Equals(Hash128 o) { return _a == o._a && _b == o._b; }
        public override bool Equals(object o) { return o is Hash128 h && Equals(h); }
        public override int GetHashCode() { return _a.GetHashCode() ^ _b.GetHashCode(); }
        public static bool operator ==(Hash128 x, Hash128 y) { return x.Equals(y); }
        public static bool operator !=(Hash128 x, Hash128 y) { return !x.Equals(y); }
    }

    public class AssetBundleManifest : Object
    {
        internal Dictionary<string, string[]> deps = new Dictionary<string, string[]>();
        internal string source = "";
        public string[] GetAllAssetBundles() { return deps.Keys.ToArray(); }
        public string[] GetAllAssetBundlesWithVariant() { return new string[0]; }
        public string[] GetDirectDependencies(string assetBundleName) { string[] d; return deps.TryGetValue(assetBundleName, out d) ? (string[])d.Clone() : new string[0]; }
        public string[] GetAllDependencies(string assetBundleName)
        {
            var all = new List<string>(); var todo = new Stack<string>(GetDirectDependencies(assetBundleName));
            while (todo.Count > 0) { var d = todo.Pop(); if (all.Contains(d)) continue; all.Add(d); foreach (var x in GetDirectDependencies(d)) todo.Push(x); }
            return all.ToArray();
        }
        public Hash128 GetAssetBundleHash(string assetBundleName) { return deps.ContainsKey(assetBundleName) ? Hash128.Of(source + "|" + assetBundleName) : default(Hash128); }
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

    public class AssetBundle : Object
    {
        private string[] _scenes = new string[0], _assets = new string[0];
        private string _text = "";
        private readonly Dictionary<string, Object> _made = new Dictionary<string, Object>();
        public Object mainAsset { get { return null; } }
        public bool isStreamedSceneAssetBundle { get { return _scenes.Length > 0; } }

        private static AssetBundle Parse(string text, string name)
        {
            var lines = text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).ToArray();
            return new AssetBundle
            {
                name = name, _text = text,
                _scenes = lines.Where(l => l.EndsWith(".unity", StringComparison.OrdinalIgnoreCase)).ToArray(),
                _assets = lines.Where(l => !l.EndsWith(".unity", StringComparison.OrdinalIgnoreCase)).ToArray(),
            };
        }
        /// <summary>Null (with an error logged) when the file is missing.</summary>
        public static AssetBundle LoadFromFile(string path) { return LoadFromFile(path, 0); }
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset = 0)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            return Parse(File.ReadAllText(path), Path.GetFileName(path));
        }
        public static AssetBundle LoadFromMemory(byte[] binary, uint crc = 0) { return binary == null ? null : Parse(NetIO.Text(binary), ""); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc = 0) { return Done(new AssetBundleCreateRequest { assetBundle = LoadFromFile(path, crc) }); }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc = 0) { return Done(new AssetBundleCreateRequest { assetBundle = LoadFromMemory(binary, crc) }); }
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
                var m = new AssetBundleManifest { name = "AssetBundleManifest", source = _text };
                foreach (var l in _assets)
                {
                    var e = EntryName(l);
                    if (string.Equals(e, "AssetBundleManifest", StringComparison.OrdinalIgnoreCase)) continue;
                    int c = l.IndexOf(':');
                    m.deps[e] = c < 0 ? new string[0] : l.Substring(c + 1).Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                }
                return m;
            }
            var found = Find(name);
            if (found == null) return null;
            if (type == null || type == typeof(Object)) type = typeof(GameObject);
            string key = found + "|" + type.FullName;
            Object o;
            if (_made.TryGetValue(key, out o) && o != null) return o;
            string shortName = Path.GetFileNameWithoutExtension(found);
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

    /// <summary>Notes which URLs were fetched through LoadFromCacheOrDownload, and at which version.</summary>
    public static class Caching
    {
        private static readonly HashSet<string> _cached = new HashSet<string>();
        public static bool enabled = true;
        public static bool compressionEnabled = true;
        public static int expirationDelay = 150 * 24 * 3600;
        public static long maximumAvailableDiskSpace = long.MaxValue;
        public static bool ready { get { return true; } }
        public static long spaceOccupied { get { return 0; } }
        internal static void Mark(string url, string version) { lock (_cached) _cached.Add(url + "#" + version); }
        public static bool IsVersionCached(string url, int version) { lock (_cached) return _cached.Contains(url + "#" + version); }
        public static bool IsVersionCached(string url, Hash128 hash) { lock (_cached) return _cached.Contains(url + "#" + hash); }
        public static bool CleanCache() { lock (_cached) _cached.Clear(); return true; }
        public static bool ClearCache() { return CleanCache(); }
    }
}
