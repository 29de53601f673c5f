/*
 * Applies the saved sound setting to one audio source by muting it or restoring full volume, once
 * on Start and again whenever SetupSettings is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuSoundSettings : MonoBehaviour
{
    private static MainMenuSoundSettings instance;
    public static MainMenuSoundSettings Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType<MainMenuSoundSettings>();
            }
            return instance;
        }
    }

    [SerializeField]
    AudioSource audioSource;

    void Start()
    {
        SetupSettings();
    }

    public void SetupSettings()
    {
        Debug.Log("SetupSettings");
        SettingsSerializable settings = SaveLoadSetting.GetSettings();
        // Goes through Instance, so the first object of this type found in the scene is changed,
        // which is not necessarily this one.
        Instance.SetSound(settings.Sound);
    }

    public void SetSound(bool enable)
    {
        audioSource.volume = enable ? 1 : 0;
    }
}
