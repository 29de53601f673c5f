/*
 * Plays UI and gameplay sound effects through one AudioSource and crossfades the background
 * ambience. On each PlayerStats.playerUpdate, PlayerUpdate compares the first-person camera height
 * with the water surface to choose a clip, and PlayBackGround starts a MusicSwap fade when the
 * clip differs and no fade is running. Master volume is kept in MySingleton and in AudioListener,
 * set directly or by the sound-enabled event. Event subscriptions follow OnEnable and OnDisable,
 * which also stop and resume a fade in progress.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class SoundSystem : MonoBehaviour {

    public static SoundSystem instance;

    Transform _cam;
    [SerializeField]
    AudioSource audioSource;

    public AudioClip buttonClickSound, 
        takeItemSound, 
        openInventorySound, 
        eatSound,
        takeCoinSound,
        gameOverSound,
        takeHpBottleSound,
        goldSound,
        placeSound,
        lionAttackSound,
        underwater,
        beach,
        jungleDay,
        jungleNight;

    public Transform player;

    public bool isInCave;

    /// <summary>
    /// Without a GameWater instance, the height is compared with this object's own position.
    /// </summary>
    Transform WaterTransform {
        get {
            if(GameWater.instance == null) {
                return base.transform;
            }
            return GameWater.instance.transform;
        }
    }

    Transform _camera {
        get {
            // Cached once the settings controller has a camera, and retried on each read until
            // then.
            if(_cam == null && SettingsController.Instance.FPCamera != null) {
                _cam = SettingsController.Instance.FPCamera.transform;
            }
            return _cam;
        }
    }
    void PlayerUpdate() {
        if(_camera) {
            // With the water at y 0: a camera at -1 is underwater, one at 1.5 is on the beach
            // (below 2.1), and one at 3 gets the jungle clip for day or night.
            PlayBackGround(_camera.position.y < WaterTransform.position.y ? underwater : _camera.position.y < WaterTransform.position.y + 2.1f ? beach : SunController.IsNight ? jungleNight : jungleDay);
        }
    }

    void Awake() {
        instance = this;
    }

    public void SetVolume(float value) {
        MySingleton.Instance.masterVolume = value;
        AudioListener.volume = value;
    }
    /// <summary>
    /// Maps enabled to full volume and disabled to silence.
    /// </summary>
    public void SetVolume(bool state) {
        SetVolume(state ? 1 : 0);
    }

    public void PlayBackGround(AudioClip cl) {
        if(audioSource.clip == cl) {
            return;
        }
        // A request made during a fade is dropped, not queued; the next playerUpdate asks again.
        if(_musicSwap != null) {
            return;
        }
        _musicSwap = MusicSwap(cl);
        StartCoroutine(_musicSwap);
    }

    IEnumerator _musicSwap;
    /// <summary>
    /// Each direction takes 30 steps of 0.03 s, changing volume by 0.9 in total, so a source at 1
    /// dips to 0.1 and comes back. At master volume 0 no fade happens and the clip stays unchanged.
    /// </summary>
    IEnumerator MusicSwap(AudioClip cl) {
        if(MySingleton.Instance.masterVolume == 0) {
            _musicSwap = null;
            yield break;
        }
        for(int i = 0; i < 30; i++) {
            yield return new WaitForSeconds(.03f);
            audioSource.volume -= .03f;
        }
        audioSource.clip = cl;
        audioSource.Play();
        for(int i = 0; i < 30; i++) {
            yield return new WaitForSeconds(.03f);
            audioSource.volume += .03f;
        }
        _musicSwap = null;
    }

    public void PlayOneshot(AudioClip clip, float volume = 1f) {
        audioSource.PlayOneShot(clip, volume);
    }

    public void playLionAttackSound() {
        audioSource.PlayOneShot(lionAttackSound, 1);
    }

    public void playButtonSound() {
        audioSource.PlayOneShot(buttonClickSound);
    }

    public void playInventoryOpenSound() {
        audioSource.PlayOneShot(openInventorySound);
    }

    public void playTakeItemSound() {
        audioSource.PlayOneShot(takeItemSound);
    }

    public void playTakeCoinSound() {
        audioSource.PlayOneShot(takeCoinSound);
    }

    public void playGameOverSound() {
        audioSource.PlayOneShot(gameOverSound);
    }

    void OnEnable() {
        GameEvents.EventManager.Instance.onEat += PlayEatSound;
        Wallet.OnGoldChanged += OnGoldChangedHandler;
        GameEvents.EventManager.Instance.setSoundEnabled += SetVolume;
        PlayerStats.playerUpdate += PlayerUpdate;
        // Resumes the stored enumerator from the point where OnDisable stopped it.
        if(_musicSwap != null) {
            StartCoroutine(_musicSwap);
        }
    }
    void OnDisable() {
        GameEvents.EventManager.Instance.onEat -= PlayEatSound;
        Wallet.OnGoldChanged -= OnGoldChangedHandler;
        GameEvents.EventManager.Instance.setSoundEnabled -= SetVolume;
        PlayerStats.playerUpdate -= PlayerUpdate;
        if(_musicSwap != null) {
            StopCoroutine(_musicSwap);
        }
    }

    void OnGoldChangedHandler() {
        // Scaled by master volume on top of the AudioListener volume.
        audioSource.PlayOneShot(goldSound, MySingleton.Instance.masterVolume);
    }

    void PlayEatSound(int id) {
        audioSource.PlayOneShot(eatSound, MySingleton.Instance.masterVolume);
    }
}
