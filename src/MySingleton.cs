/*
 * Holds build-wide constant flags and game-wide static state, and gives one instance that is found
 * or created on first access and then kept across scene loads. Its Awake uses PlayerPrefs keys to
 * tell a first launch from later ones and sends analytics and a rate-us prompt on that basis. It
 * also sets SettingsController.forceLow on devices with little memory. Other scripts reach
 * analytics through Instance.googleAnalytics, which creates the service on first use.
 */
using GameEvents;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;


public class MySingleton : MonoBehaviour
{
    public const string bundleVersion = "SIM2";

    public const bool isPremium = false;
    public const bool isAmazon = false;
    public const bool isTest = false;
    public const bool isTestServer = false;
    public const bool isFly = false;
    public const bool isSkipTutorial = false;
    public const bool isForest = false;

    public const string FIRST_LAUNCH_KEY = "FirstLaunch";
    public static bool isCreative;
    public bool isGameOver;
    public static Image fillIndicator;
    
    public static string levelToload;
    public static bool SkipCraft;
    public bool isNight;
    public bool isPlayerInside;
    public float senstitivity;
    [SerializeField] public static int saveID;
    [SerializeField] public static bool isNewGame;   //создание нового пользователя
    public static bool isMultiplayerEnabled;
    public static bool isMultiplayer;
    private static MySingleton instance;
    private GoogleAnalyticsService _googleAnalytics;

    public float masterVolume = 1;

    public static MySingleton Instance
    {
        get
        {
            // If the singleton was already created use it
            // Else search for it and use that one (useful if the game
            // was restarted and the singleton is still in the scene)
            if (instance == null)
            {
                instance = FindObjectOfType<MySingleton>();
            }

            // If the singleton has not been either created or found
            // create it
            if (instance == null)
            {
                GameObject singleton = new GameObject("Singleton");
                instance = singleton.AddComponent<MySingleton>();
                Debug.Log("[Creating Singleton].");
            }

            // This runs on every access, not only on creation, so an instance found in the scene
            // also survives later scene loads.
            DontDestroyOnLoad(instance);
            // Return the instance
            return instance;
        }
    }

    public GoogleAnalyticsService googleAnalytics {
        // The service is created on the first read and reused afterwards, so every caller shares
        // one service.
        get { return _googleAnalytics ?? (_googleAnalytics = new GoogleAnalyticsService()); }
    }

    void Awake ()
    {
        
		// On the very first launch the key is not yet set, so only the next block runs. From the
		// second launch on, this block runs each time for as long as no "ShowRateUs" key exists.
		if (PlayerPrefs.HasKey(FIRST_LAUNCH_KEY) && !PlayerPrefs.HasKey("ShowRateUs")) {
            MoreGames.ShowRateUs(true);
            DevToDev.DevToDevOneTimeEvent firstLaunch = new DevToDev.DevToDevOneTimeEvent("First_launch", "First app launch");
            firstLaunch.Send();
        } 
		// The key is stored before the event is sent, so the first-launch event goes out once per
		// install unless PlayerPrefs is cleared.
		if (!PlayerPrefs.HasKey(FIRST_LAUNCH_KEY)) {
            Debug.LogWarning (FIRST_LAUNCH_KEY);
			PlayerPrefs.SetInt (FIRST_LAUNCH_KEY, 1);            
            
			googleAnalytics.SendEvent ("Default Category", FIRST_LAUNCH_KEY, FIRST_LAUNCH_KEY, 1);
		}

        AdsOnGameStart();

        // SystemInfo.systemMemorySize is in megabytes; below 850 the settings controller is told
        // to force low quality.
        if (SystemInfo.systemMemorySize < 850) { 
			SettingsController.forceLow = true;
			googleAnalytics.SendEvent ("SettinsCore", "forceLow = true", "SystemInfo.systemMemorySize < 1000", 1);
		}
	}

    private void OnLevelWasLoaded(int level)
    {
        // Each time the MainMenu scene loads, quality is set to index 1 of the project's quality
        // list.
        if (Application.loadedLevelName == "MainMenu")
        {
            QualitySettings.SetQualityLevel(1);
        }
    }

    public void AdsOnGameStart()
    {
    }
}
