// Stand-in for UnityEngine.SceneManagement (engine not present): scenes are setup methods the host registers by name.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneData
    {
        public int handle, buildIndex;
        public string name;
        public bool isLoaded;
    }

    public struct Scene : IEquatable<Scene>
    {
        readonly int h;
        internal Scene(int handle) { h = handle; }
        internal SceneData Data => SceneManager.ByHandle(h);
        public int handle => h;
        public string name => Data?.name;
        public int buildIndex => Data?.buildIndex ?? -1;
        public bool isLoaded => Data?.isLoaded ?? false;
        public bool IsValid() => Data != null && Data.handle > 0;
        /// <summary>
        /// An unloaded or unknown scene yields an empty array in this stub, whereas Unity throws an
        /// ArgumentException saying the scene is not loaded.
        /// </summary>
        public GameObject[] GetRootGameObjects()
        {
            var d = Data;
            return Engine.objects.Where(g => !g.destroyed && g.sceneData == d && d != null && g.transform.parentT == null).ToArray();
        }
        public bool Equals(Scene o) => h == o.h;
        public override bool Equals(object o) => o is Scene s && s.h == h;
        public override int GetHashCode() => h;
        public static bool operator ==(Scene a, Scene b) => a.h == b.h;
        public static bool operator !=(Scene a, Scene b) => a.h != b.h;
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action setup)> registered = new List<(string, Action)>();
        static readonly Dictionary<int, SceneData> all = new Dictionary<int, SceneData>();
        static readonly List<SceneData> loaded = new List<SceneData>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();
        static SceneData active, building, ddol;
        static int nextHandle;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        /// <summary>Host hook: a scene is a setup method that creates its objects; build index = registration order.</summary>
        public static void Register(string sceneName, Action setup)
        {
            int i = registered.FindIndex(r => r.name == sceneName);
            if (i >= 0) registered[i] = (sceneName, setup); else registered.Add((sceneName, setup));
        }

        internal static SceneData ByHandle(int h) => all.TryGetValue(h, out var d) ? d : null;
        internal static SceneData DontDestroyScene => ddol ?? (ddol = NewData("DontDestroyOnLoad", -1));
        internal static SceneData SceneForNew() => building ?? Active;
        static SceneData Active => active ?? (active = AddLoaded(NewData("", -1)));

        static SceneData NewData(string name, int index)
        {
            var d = new SceneData { handle = ++nextHandle, name = name, buildIndex = index, isLoaded = true };
            all[d.handle] = d;
            return d;
        }
        static SceneData AddLoaded(SceneData d) { loaded.Add(d); return d; }

        internal static void ResetState()
        {
            all.Clear(); loaded.Clear(); pending.Clear();
            active = building = ddol = null;
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
        }

        public static int sceneCount => loaded.Count;
        public static Scene GetActiveScene() => new Scene(Active.handle);
        public static Scene GetSceneAt(int index) => new Scene(loaded[index].handle);
        /// <summary>
        /// Matches only the exact name among loaded scenes, whereas Unity also accepts a scene path
        /// or the last part of a build settings name.
        /// </summary>
        public static Scene GetSceneByName(string name) => new Scene(loaded.FirstOrDefault(d => d.name == name)?.handle ?? 0);

        public static bool SetActiveScene(Scene scene)
        {
            var d = scene.Data;
            if (d == null || !d.isLoaded || d == ddol) return false;
            if (d == active) return true;
            var old = active; active = d;
            activeSceneChanged?.Invoke(new Scene(old?.handle ?? 0), scene);
            return true;
        }

        static string NameOf(int index) => index >= 0 && index < registered.Count ? registered[index].name : null;

        static bool Check(string name, string what)
        {
            if (name != null && registered.Any(r => r.name == name)) return true;
            Debug.LogError("Scene '" + what + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.\nTo add a scene to the build settings use the menu File->Build Settings...");
            return false;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) { if (Check(sceneName, sceneName)) pending.Add((sceneName, mode, null)); }
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { var n = NameOf(sceneBuildIndex); if (Check(n, "#" + sceneBuildIndex)) pending.Add((n, mode, null)); }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Check(sceneName, sceneName)) return null;
            var op = new AsyncOperation();
            pending.Add((sceneName, mode, op));
            return op;
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            var n = NameOf(sceneBuildIndex);
            return Check(n, "#" + sceneBuildIndex) ? LoadSceneAsync(n, mode) : null;
        }

        public static bool UnloadScene(string sceneName) => UnloadScene(GetSceneByName(sceneName));
        public static bool UnloadScene(Scene scene)
        {
            var d = scene.Data;
            if (d == null || !d.isLoaded || d == ddol || loaded.Count <= 1)
            {
                Debug.LogWarning("Unloading the scene '" + scene.name + "' is not possible: it is not loaded or it is the last loaded scene.");
                return false;
            }
            Unload(d);
            return true;
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName) => Done(UnloadScene(sceneName));
        /// <summary>
        /// Unloads at once and hands back an operation that is already done. Unity unloads over
        /// later frames and completes the operation then.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene) => Done(UnloadScene(scene));
        static AsyncOperation Done(bool ok) => ok ? new AsyncOperation { isDone = true } : null;

        static void Unload(SceneData d)
        {
            // Every script of the scene is disabled before any of them is destroyed.
            var roots = Engine.objects.Where(g => g.sceneData == d && g.transform.parentT == null).ToArray();
            foreach (var go in roots) Engine.DisableTree(go);
            foreach (var go in roots) Engine.DestroyNow(go);
            d.isLoaded = false;
            loaded.Remove(d);
            sceneUnloaded?.Invoke(new Scene(d.handle));
            if (active == d)
            {
                active = loaded.FirstOrDefault();
                if (active != null) activeSceneChanged?.Invoke(new Scene(d.handle), new Scene(active.handle));
            }
        }

        /// <summary>Frame loop: performs queued loads (an async one waits while allowSceneActivation is false).</summary>
        internal static void ProcessPending()
        {
            int n = pending.Count;
            for (int i = 0; i < n && pending.Count > 0; i++)
            {
                var (name, mode, op) = pending[0];
                if (op != null && !op.allowSceneActivation) { op.progress = 0.9f; return; }
                pending.RemoveAt(0);
                Load(name, mode);
                if (op != null) op.isDone = true;
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            var setup = registered.First(r => r.name == name).setup;
            var old = active;
            if (mode == LoadSceneMode.Single)
            {
                // The active scene changes once, from the old one to the new one.
                active = null;
                foreach (var d in loaded.ToArray()) Unload(d);
            }
            var data = AddLoaded(NewData(name, registered.FindIndex(r => r.name == name)));
            if (mode == LoadSceneMode.Single)
            {
                active = data;
                Time.lastLevelLoad = Time.t;
                activeSceneChanged?.Invoke(new Scene(old?.handle ?? 0), new Scene(data.handle));
            }
            var prev = building; building = data;
            Engine.BeginDefer();
            try { setup?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { building = prev; Engine.EndDefer(); }
            sceneLoaded?.Invoke(new Scene(data.handle), mode);
            Engine.ApplicationLevelLoaded(data.buildIndex);
        }
    }
}
