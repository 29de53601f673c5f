using System;
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Patterns;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using UnityEngine.UI;
using AssetBundles;
using System.Text;
using UnityEngine.Networking;

public class ContentManager : MonoBehaviour
{

	const string sceneName = "ContentManager";

	#region public attributes

	public const string appVersion = "/1.07-12";

	public const string FILE_KEY = "/?file=";

	public const string BUNDLES_DIR = "madnessBundles";

	public const string UPDATE_KEY = "/?fileupdates=doit";

	public const string OS_KEY =
#if UNITY_EDITOR || UNITY_ANDROID
		"/Android";
#elif UNITY_STANDALONE_OSX
		"/iOS";
#else
		null;
#endif

	private const string CONFIG_URL = "/Properties/ContentManagerConfig.txt";

	private const string currentVersionKey = "version";

	private const string assetBundleManifestName = "/Android";

	public const string animalDropSaveName = "_animalDrop.xml";

	public const string CONFIG_SAVE_NAME = "_config";

	public const string globalMapSaveName = "_globalMap.xml";

	public const string craftDbSaveName = "_craft";

	public const string itemSourcesSaveName = "_ItemSources";

	public const string shopSaveName = "_shop.xml";

	public const string animalsSaveName = "_animals.xml";

	public const string itemDataDbSaveName = "_ItemDataDB";

	private bool _tryGetManifest = false;

	public static Action OnBundlesLoaded;

	public ContentDownloadIndicator indicatior;

	#endregion

	#region Private Attributes

	public static string SERVER_IP = "http://203.0.113.10:8090";

	private static string sourceURL = "http://203.0.113.10:8090/?file=bundles/Android/";

	private int currentVersion;

	[SerializeField] private Config config;

	public static bool connected = true;

	private string localConfigPath;

	public string localManifestPath;

	public static bool isStarted = false;

	public static bool backGroundMode = true;

	public static List<string> errorList = new List<string>();

	private bool Initilized;

	private float _progress;

	public static bool forceLow = false;

	private List<string> _downloadingErrors = new List<string>();

	int debugCounter = 60;

	#endregion

	#region Instance

	private static ContentManager instance;

	private static bool isLoading = false;

	public static ContentManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (ContentManager)FindObjectOfType(typeof(ContentManager));
			}
				
			if (instance == null)
			{
				if (!isLoading)
				{
					Debug.LogWarning("[ContentManager] LoadScene");
					isLoading = true;
					UnityEngine.SceneManagement.SceneManager.sceneLoaded += _contentManagerLoaded;
					UnityEngine.SceneManagement.SceneManager.LoadScene(ContentManager.sceneName, UnityEngine.SceneManagement.LoadSceneMode.Additive);
				}
				instance = (ContentManager)FindObjectOfType(typeof(ContentManager));
			}
			return instance;
		}
	}

	public static UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.LoadSceneMode>
		_contentManagerLoaded = (sc, mode) =>
		{
			if (sc.name == ContentManager.sceneName)
			{
				Debug.LogWarning("[ContentManager] LoadScene !Finished!");
				isLoading = false;
			}
		};

	#endregion

	[ContextMenu("Create Test Config")]
	public void CreateConfig()
	{
		Encoding enc = Encoding.Default;
		Config conf = new Config();
		conf.configs = new Pair[]{new Pair("Properties/globalMap.xml", globalMapSaveName)};
		byte[] saveBytes = enc.GetBytes(JsonUtility.ToJson(conf));

		string path = Application.persistentDataPath + "/ContentManagerConfigTEST.txt";
		if (System.IO.File.Exists(path))
		{
			System.IO.File.Delete(path);
		}

		Debug.Log(path);
		System.IO.FileStream fs = System.IO.File.Create(path);
		fs.Write(saveBytes, 0, saveBytes.Length);
		fs.Dispose();
	}

	public float Progress
	{
		get { return _progress; }
		set
		{
			_progress = value;
			indicatior.SetProgress(_progress);
		}
	}

	private void Awake()
	{

		AssetBundleManager.DownloadingAsset += (string name, UnityEngine.Networking.UnityWebRequest download) =>
		{
			if (name != string.Empty)
			{
				if (!Initilized || !backGroundMode)
				{
					if (debugCounter > 60)
					{
						debugCounter = 0;
						Debug.Log("Content SetCanvas(true) Coz: " + name);
					} else
					{
						debugCounter++;
					}
					indicatior.SetCanvas(true);
				}
				SunController.SetTimeScale(0f);
			}
			else
			{
				SunController.SetTimeScale(1f);
				indicatior.SetCanvas(false);
			}

			if (!Initilized)
			{
				indicatior.SetCanvas(true);
			}

			if (download != null && download.downloadHandler is BufferingDownloadHandler) 
			{
				BufferingDownloadHandler downloadHandler = download.downloadHandler as BufferingDownloadHandler;
				if (downloadHandler.FileSize > 0)
				{
					Progress = (float)downloadHandler.StartPos / (float)downloadHandler.FileSize;
				}
			}

			indicatior.SetPlayable(AssetBundleManager.atleastOne && download == null);
		};

		localConfigPath = Application.persistentDataPath + "/config";
		localManifestPath = Application.streamingAssetsPath + "/localManifest";
		DontDestroyOnLoad(gameObject);
		AssetBundleManager.SetSourceAssetBundleURL(SERVER_IP + FILE_KEY + BUNDLES_DIR + appVersion + OS_KEY);
		instance = this;
		if (PlayerPrefs.HasKey(currentVersionKey))
		{
			currentVersion = PlayerPrefs.GetInt(currentVersionKey);
		}
		// The menu's DailyBonusSceneController opens the bonus this sets on a day's first launch.
		GALMEZA.Services.DailyBonus.DailyBonusData.CheckNewDay();

		if (!UnityEngine.SceneManagement.SceneManager.GetSceneByName("MainMenu").isLoaded)
		{
			UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("MainMenu", UnityEngine.SceneManagement.LoadSceneMode.Additive);
		}

	}


	private void SetError(string error)
	{
		Debug.LogError(error);
	}

	protected void Start()
	{
		Debug.Log("ContentManager Start");
	}

	void OnEnable()
	{
		Verify.OnJsonLoaded += OnSuccessJsonLoaded;
	}

	void OnDisable()
	{
		Verify.OnJsonLoaded -= OnSuccessJsonLoaded;
	}

	private void OnSuccessJsonLoaded(bool isJsonLoaded)
	{
		StartCoroutine(Init(isJsonLoaded));
	}
		
	IEnumerator Init (bool isJsonLoaded)
	{
		connected = isJsonLoaded;

		indicatior.SetTitle(Localization.GetTip("Checking internet connection..."));
		indicatior.SetMessage(string.Empty);

		if (isJsonLoaded) {

			var bundleServer = Verify.Instance.PrimaryBundleServer;
			ContentManager.SERVER_IP = string.Format("http://{0}:{1}", bundleServer.IPAdress, bundleServer.Port);

			yield return InitializeConfig(SERVER_IP + FILE_KEY + BUNDLES_DIR + appVersion + CONFIG_URL);
		}

		// Clean cache when version changed
		if (connected && PlayerPrefs.GetInt(currentVersionKey) != config.version)
		{
			Caching.CleanCache();
		}

		if (connected)
		{
			Progress = 0;

			foreach (var pair in config.configs)
			{
				yield return DownloadProjectProperties(SERVER_IP + FILE_KEY + BUNDLES_DIR + appVersion + pair.key, Application.persistentDataPath + "/", pair.value);
				Progress += 1.0f / config.configs.Length;
			}
		}
		else
		{
			while (BalanceManager.ShopBalance == null)
			{
				Debug.Log ("ShopBalance");
				yield return null;
			}

			while (BalanceManager.SourceBalance == null)
			{
				Debug.Log ("SourceBalance");
				yield return null;
			}

			Debug.Log(config + " connected: " + connected);
		}

		OnBundlesLoaded.Invoke ();

		yield return InitializeManifest(config == null ? OS_KEY : config.manifest);

		if (config != null)
		{
			Initilized = true;
			while (!Caching.ready)
			{
				Debug.Log ("!Caching.ready");
				yield return null;
			}
			indicatior.SetTitle(Localization.GetTip("Updating"));
			yield return UpdateVersion(config);
		}

		indicatior.SetTitle(connected ? Localization.GetTip("Version Valid") : Localization.GetTip("Unable to connect to the internet"));
	}

	IEnumerator InitializeConfig(string finalUrl)
	{
		config = null;
		Debug.Log ("InitializeConfig started " + finalUrl); 
		WWW w = new WWW(finalUrl);

		while (!w.isDone)
		{
			indicatior.SetProgress(w.progress);
			yield return null;
		}

		if (w.error != null)
		{
			Debug.Log("Download Config Failed :" + w.error);
			SetError(w.error);
		}
		else
		{
			indicatior.SetProgress(1);

			try
			{
				config = JsonUtility.FromJson<Config>(w.text);

				if (config != null)
				{
					SaveConfig(config, localConfigPath);
				}
			}
			catch
			{
				Debug.Log("WWW Text isEmpty " + w.text.Length);
			}
		}

		w.Dispose();
		w = null;

		if (config == null)
		{
			ContentManager.connected = false;
			Debug.LogWarning("Download config failed. Try to get local config...");
			config = LoadLocalConfig(localConfigPath);
		}

		if (config == null)
		{
			Debug.LogError("Get Presetted Config");
			yield return GALMEZA.Patterns.Base.GetFileInStreamingAssets(Application.streamingAssetsPath + "/_config",
				data => config = JsonUtility.FromJson<Config>(data));
		}

		if (config == null)
		{
			SetError("Fail to load config!");
			Debug.LogError("Config loading failed!");
			yield break;
		}

		Debug.Log("InitializeConfig finished");
	}
		
	string GetFilePathFromCache(string name)
	{
		return Application.streamingAssetsPath + "/" + name;
	}
		
	private void SetSettingsLow()
	{
		SettingsController.Instance.SetSettings(4);
	}


 
	protected IEnumerator UpdateVersion (Config config)
	{
		foreach (var bundleName in config.baseBundles)
		{
			StartLoadBundle(bundleName);
		}

		yield return null;

		PlayerPrefs.SetInt(currentVersionKey, config.version);
	}

	public void SaveConfig (Config config, string path)
	{
		Debug.Log ("SaveConfig");
		string toSave = JsonUtility.ToJson(config);
		Base.SaveFile(toSave.Select((c) => (byte)c).ToArray(), path, Base.SaveMode.Rewrite);
	}

	public Config LoadLocalConfig (string path)
	{
		byte[] data = new byte[0];
		if (!System.IO.File.Exists(path))
		{
			Debug.LogError("There is No Downloaded Config");
			return null;
		}

		data = System.IO.File.ReadAllBytes(path);
		if (data.Length == 0)
		{
			return null;
		}

		Debug.Log(System.Text.Encoding.Default.GetString(data));
		return JsonUtility.FromJson<Config>(System.Text.Encoding.Default.GetString(data));
	}

	public IEnumerator DownloadProjectProperties(string finalUrl, string savePath, string saveName)
	{
		if (!IsInsideFolder(savePath, savePath + saveName))
		{
			Debug.LogError("LoadingBundle  ERROR " + finalUrl + " invalid save name " + saveName);
			yield break;
		}

		Debug.Log(string.Format("Download {0} started", finalUrl));
		WWW download = new WWW(finalUrl);

		while (!download.isDone)
		{
			yield return null;
		}
		if (download.error != null)
		{
			Debug.LogError("LoadingBundle  ERROR " + finalUrl + " " + download.error);
			download.Dispose();
			yield break;
		}

		Base.SaveFile(download.bytes, savePath + saveName, Base.SaveMode.Rewrite);
		download.Dispose();

		Debug.Log(string.Format("Download {0} finished", finalUrl));
	}

	private static bool IsInsideFolder(string folder, string path)
	{
		try
		{
			string baseFull = System.IO.Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
				.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar)
				+ System.IO.Path.DirectorySeparatorChar;
			string full = System.IO.Path.GetFullPath(path);
			return full.StartsWith(baseFull, StringComparison.Ordinal);
		}
		catch (Exception)
		{
			return false;
		}
	}

	[Obsolete]
	public void StartLoadBundle(string bundleName)
	{
		AssetBundleManager.LoadAssetBundle(bundleName, false);
	}

	public IEnumerator LoadSceneAnync(string bundle, string sceneName, UnityEngine.SceneManagement.LoadSceneMode mode, UnityAction cancelAction = null)
	{
		if (AssetBundleManager.AssetBundleManifestObject == null && !_tryGetManifest)
		{
			_tryGetManifest = true;
			yield return InitializeManifest(config == null ? ContentManager.OS_KEY : config.manifest);
		}

		while(AssetBundleManager.AssetBundleManifestObject == null && _downloadingErrors.Count == 0)
		{
			Debug.Log("AssetBundleManifestObject == null");
			yield return null;
		}

		if (_downloadingErrors.Count > 0)
		{
			yield return AskForRetryDownloadManifest(bundle, sceneName, mode, cancelAction);
			yield break;
		}

		Debug.LogWarning ("OK == AssetBundleManager.AssetBundleManifestObject " + (AssetBundleManager.AssetBundleManifestObject == null));

		float startTime = Time.realtimeSinceStartup;
		Debug.LogWarning("LoadSceneAnync " + bundle + " " + sceneName);
		bundle = bundle.ToLower ();
		AssetBundleLoadOperation request = AssetBundleManager.LoadLevelAsync(bundle, sceneName, mode == UnityEngine.SceneManagement.LoadSceneMode.Additive);
		if (request == null)
		{
			yield break;
		}
		yield return StartCoroutine(request);

		float elapsedTime = Time.realtimeSinceStartup - startTime;
		Debug.LogWarning("Finished loading scene " + sceneName + " in " + elapsedTime + " seconds");
	}

	private IEnumerator AskForRetryDownloadManifest(string bundle, string sceneName, 
		UnityEngine.SceneManagement.LoadSceneMode mode, UnityAction cancelAction)
	{
		string message = Localization.GetError("Cannot connect to destination host. Do you want to retry download?");
		ErrorDialog.Instance.SetError(message,
			() => // Retry
			{
				ErrorDialog.Instance.SetActive(false);
				_tryGetManifest = false;
				_downloadingErrors.Clear();
				StartCoroutine(LoadSceneAnync(bundle, sceneName, mode, cancelAction));
			}, 
			() => // Cancel
			{
				if (cancelAction != null)
				{
					cancelAction();
				}
				ErrorDialog.Instance.SetActive(false);
			});
		yield return null;
	}

	IEnumerator InitializeManifest(string manifestBunleName)
	{
		if (config == null)
		{
			Debug.LogError("Config not Inited; ");
			yield break;
		}

		Debug.LogWarning(connected + config.version.ToString() + " InitializeManifest " + manifestBunleName);

		string fullURL = AssetBundleManager.BaseDownloadingURL + manifestBunleName;
		using (WWW readCache = new WWW(fullURL))
		{
			while (!readCache.isDone)
			{
				yield return null;
				indicatior.SetProgress(readCache.progress);
			}
				
			if (!string.IsNullOrEmpty(readCache.error))
			{
				Debug.LogError(" InitializeManifest Error " + readCache.error);
				_downloadingErrors.Add(readCache.error);
				SetError(readCache.error);
				yield break;
			}
			AssetBundle assetBundle = readCache.assetBundle;
			AssetBundleRequest request = readCache.assetBundle.LoadAssetAsync("assetbundlemanifest", typeof(AssetBundleManifest));
			while (!request.isDone)
			{
				yield return null;
			}
			if (!(request.asset is AssetBundleManifest))
			{
				Debug.LogError(fullURL + ": Manifest not foung in " + assetBundle.name);
			}
			AssetBundleManager.AssetBundleManifestObject = request.asset as AssetBundleManifest;
		}
	}
		
	public bool IsEqual(byte[] a, byte[] b)
	{
		if (a.Length != b.Length)
		{
			return false;
		}
		for (int i = 0; i < a.Length; i++)
		{
			if (a[i] != b [i])
			{
				Debug.Log ("IT ISNT OK " + i);
				return false;
			}
		}
		Debug.Log ("ITS OK");
		return true;
	}
}
