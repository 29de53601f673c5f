// Stand-in for the game's asset bundle manager (AssetBundles; Unity's bundle system not present): bundles are fetched by name with UnityWebRequest from the content server (or a local path), and a bundle's scene is loaded through SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace AssetBundles
{
    /// <summary>Keeps what a download has received: StartPos bytes of FileSize (0 while unknown).</summary>
    public class BufferingDownloadHandler : DownloadHandlerScript
    {
        readonly MemoryStream _buffer = new MemoryStream();
        long _fileSize;

        public long FileSize { get { return Interlocked.Read(ref _fileSize); } }
        public long StartPos { get { lock (_buffer) return _buffer.Length; } }

        protected override void ReceiveContentLength(int contentLength) { Interlocked.Exchange(ref _fileSize, contentLength); }

        protected override bool ReceiveData(byte[] data, int dataLength)
        {
            lock (_buffer) _buffer.Write(data, 0, dataLength);
            return true;
        }

        protected override byte[] GetData() { lock (_buffer) return _buffer.ToArray(); }

        protected override float GetProgress() { long size = FileSize; return size > 0 ? (float)StartPos / size : 0f; }
    }

    /// <summary>A bundle load a coroutine can wait on: MoveNext is true while work remains.</summary>
    public abstract class AssetBundleLoadOperation : IEnumerator
    {
        public object Current { get { return null; } }
        public bool MoveNext() { return Update(); }
        public void Reset() { }

        /// <summary>Advances the work; true while it is not finished.</summary>
        public abstract bool Update();
        public abstract bool IsDone();
        public string Error { get; protected set; }
    }

    /// <summary>Waits for the bundle, then loads its scene by name through SceneManager.</summary>
    public class AssetBundleLoadLevelOperation : AssetBundleLoadOperation
    {
        readonly string _bundleName, _levelName;
        readonly bool _isAdditive;
        AsyncOperation _sceneLoad;
        bool _done;

        public AssetBundleLoadLevelOperation(string bundleName, string levelName, bool isAdditive)
        {
            _bundleName = bundleName;
            _levelName = levelName;
            _isAdditive = isAdditive;
        }

        public override bool Update()
        {
            if (_done) return false;
            if (_sceneLoad == null)
            {
                AssetBundleManager.Harvest();
                string error = AssetBundleManager.GetBundleError(_bundleName);
                if (error != null)
                {
                    Error = error;
                    _done = true;
                    Debug.LogError("[AssetBundleManager] scene " + _levelName + " not loaded: bundle " + _bundleName + ": " + error);
                    return false;
                }
                if (!AssetBundleManager.IsBundleLoaded(_bundleName)) return true;
                // The scene is loaded by name from the built scenes, not out of the downloaded
                // bytes, so it must be in the build settings or LoadSceneAsync fails and the
                // operation ends with no error set.
                _sceneLoad = SceneManager.LoadSceneAsync(_levelName, _isAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
                if (_sceneLoad == null) { _done = true; return false; }
            }
            _done = _sceneLoad.isDone;
            return !_done;
        }

        public override bool IsDone() { return _done; }
    }

    public class AssetBundleManager : MonoBehaviour
    {
        static readonly Dictionary<string, UnityWebRequest> _downloading = new Dictionary<string, UnityWebRequest>(StringComparer.OrdinalIgnoreCase);
        static readonly HashSet<string> _loaded = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, string> _errors = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        static AssetBundleManager _driver;
        static bool _idleReported = true;

        /// <summary>Raised each frame for every bundle downloading, then once with ("", null) when none is left.</summary>
        public static event Action<string, UnityWebRequest> DownloadingAsset;

        public static string BaseDownloadingURL { get; set; } = string.Empty;
        public static AssetBundleManifest AssetBundleManifestObject { get; set; }

        /// <summary>True once any bundle has been downloaded.</summary>
        public static bool atleastOne { get; private set; }

        public static void SetSourceAssetBundleURL(string absolutePath) { BaseDownloadingURL = absolutePath; }

        internal static string GetBundleURL(string bundleName) { return BaseDownloadingURL.TrimEnd('/') + "/" + bundleName; }

        public static bool IsBundleLoaded(string bundleName) { return _loaded.Contains(bundleName); }

        public static bool IsBundleLoading(string bundleName) { return _downloading.ContainsKey(bundleName); }

        internal static string GetBundleError(string bundleName)
        {
            string error;
            return _errors.TryGetValue(bundleName, out error) ? error : null;
        }

        public static void DebugLoadedBundles()
        {
            Debug.Log("[AssetBundleManager] loaded: " + string.Join(", ", _loaded) + "; loading: " + string.Join(", ", _downloading.Keys));
        }

        /// <summary>Starts the download of a bundle unless it is loaded or loading; a failed one is tried again.</summary>
        public static void LoadAssetBundle(string assetBundleName, bool isLoadingAssetBundleManifest)
        {
            // isLoadingAssetBundleManifest is ignored: no variant remapping or dependency download
            // from the manifest happens here, which Unity's manager does for any bundle that is
            // not the manifest itself.
            if (_loaded.Contains(assetBundleName) || _downloading.ContainsKey(assetBundleName)) return;
            _errors.Remove(assetBundleName);

            string url = GetBundleURL(assetBundleName);
            // The response is only buffered and never made into an AssetBundle; a bundle counts as
            // loaded once its request ends without an error, where Unity's manager builds an
            // AssetBundle from the data.
            var request = new UnityWebRequest(url) { downloadHandler = new BufferingDownloadHandler() };
            _downloading[assetBundleName] = request;
            _idleReported = false;
            Debug.Log("[AssetBundleManager] downloading " + url);
            request.Send();

            if (_driver == null)
            {
                var go = new GameObject("AssetBundleManager");
                DontDestroyOnLoad(go);
                _driver = go.AddComponent<AssetBundleManager>();
            }
            Raise(assetBundleName, request);
        }

        public static AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive)
        {
            LoadAssetBundle(assetBundleName, false);
            return new AssetBundleLoadLevelOperation(assetBundleName, levelName, isAdditive);
        }

        /// <summary>Moves finished downloads to the loaded (or failed) bundles.</summary>
        internal static void Harvest()
        {
            foreach (var pair in _downloading.Where(p => p.Value.isDone).ToList())
            {
                _downloading.Remove(pair.Key);
                string error = pair.Value.error;
                if (error != null)
                {
                    _errors[pair.Key] = error;
                    Debug.LogError("[AssetBundleManager] " + pair.Key + ": " + error);
                }
                else
                {
                    _loaded.Add(pair.Key);
                    atleastOne = true;
                    Debug.Log("[AssetBundleManager] loaded " + pair.Key);
                }
            }
        }

        static void Raise(string name, UnityWebRequest request)
        {
            if (DownloadingAsset != null) DownloadingAsset(name, request);
        }

        void Update()
        {
            Harvest();
            foreach (var pair in _downloading.ToList()) Raise(pair.Key, pair.Value);
            if (_downloading.Count == 0 && !_idleReported)
            {
                _idleReported = true;
                Raise(string.Empty, null);
            }
        }
    }
}
