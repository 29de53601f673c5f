/*
 * Tracks whether the first-person camera is below a global water level and drives the underwater
 * state from that. On each player update the camera height is compared with WaterLevel, and only a
 * change of state toggles the underwater visuals, fog, swim controls and the drowning countdown.
 * Drowning shows an oxygen bar that empties over 25 seconds and then applies damage every frame
 * until the game-over panel appears; surfacing stops the countdown and hides the bar. It also
 * applies water material and reflection changes sent through the event manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameWater : MonoBehaviour
{
    #region Static fields

    public const float DROWNING_DAMAGE = 2;

    public static bool IsUnderWater { get; private set; }
    /// <summary>
    /// Shared world height of the water surface; a camera y below it counts as underwater.
    /// </summary>
    public static float WaterLevel = 8;
    /// <summary>
    /// Set in Start to the most recently started instance.
    /// </summary>
    public static GameWater instance;

    #endregion Static fields

    #region Serialize fields

    [SerializeField]
    private UnityStandardAssets.ImageEffects.BlurOptimized[] blur;

    #endregion Serialize fields

    #region Public fields

    public GameObject underwater;
    public GameObject oxygenPanel;
    public UnityEngine.UI.Image oxygenFill;
    public AQUAS_Reflection reflect;

    #endregion Public fields

    #region Private fields

    private Renderer _waterRend;
    private Transform _cam;
    /// <summary>
    /// Previous underwater value, so the effects run only on transitions.
    /// </summary>
    private bool _oldUnderwater;
    private AudioSource audioCamera;
    private IEnumerator death;
    private IEnumerator gatheringWater;

    #endregion Private fields

    #region Unity lifecycle/Consunctor

    void Start()
    {
        instance = this;
    }

    private Renderer waterRend
    {
        get
        {
            if (_waterRend == null)
            {
                _waterRend = GetComponent<Renderer>();
            }
            return _waterRend;
        }
    }

    private Transform _camera
    {
        get
        {
            // Cached once the first-person camera exists; until then the property returns null and
            // CheckUnderwater keeps the last state.
            if (_cam == null && SettingsController.Instance.FPCamera != null)
            {
                _cam = SettingsController.Instance.FPCamera.transform;
            }
            return _cam;
        }
    }

    private void OnEnable()
    {
        // Paired with the unsubscriptions in OnDisable, so a disabled water object stops reacting
        // to these events.
        GameEvents.EventManager.Instance.setWaterMaterial += SetWaterMaterial;
        GameEvents.EventManager.Instance.setWaterReflection += SetWaterReflective;
        PlayerStats.playerUpdate += PlayerUpdate;
    }

    private void OnDisable()
    {
        GameEvents.EventManager.Instance.setWaterMaterial -= SetWaterMaterial;
        GameEvents.EventManager.Instance.setWaterReflection -= SetWaterReflective;
        PlayerStats.playerUpdate -= PlayerUpdate;
    }

    #endregion

    #region Public methods

    private void SetWaterReflective(bool state)
    {
        reflect.enabled = state;
    }

    private void SetWaterMaterial(Material material)
    {
        waterRend.material = material;
    }

    private void PlayerUpdate()
    {
        CheckUnderwater();
    }

    void OnStateChange()
    {
         
        SetDrowing(IsUnderWater);
        underwater.SetActive(IsUnderWater);
        SettingsController.Instance.SetFog(true, IsUnderWater);
        UserControl.Instance.SetSwim(IsUnderWater);
    }

    public void SetDrowing(bool state)
    {
        if (state)
        {
            // The null check stops a repeated call while underwater from starting a second
            // countdown.
            if (death == null)
            {
                death = Death();
                StartCoroutine(death);
            }

        }
        else
        {
            // DryLense runs on every surfacing call, even when no countdown was active.
            GameEvents.EventManager.Instance.DryLense();
            if (death != null)
            {
                StopCoroutine(death);
                oxygenPanel.SetActive(false);
                death = null;
            }
        }
    }

    IEnumerator Death()
    {
        oxygenPanel.SetActive(true);
        int secondsToDeath = 25;
        // With a 0.3 s step the bar updates about 84 times; at i = 12 the fill is (25 - 12) / 25 =
        // 0.52, nearing 0 as i approaches 25.
        float FPS = 0.3f;
        WaitForSeconds wait = new WaitForSeconds(FPS);
        float i = 0;
        while (i < secondsToDeath)
        {
            yield return wait;
            oxygenFill.fillAmount = (float)(secondsToDeath - i) / secondsToDeath;
            i += FPS;
        }
        // After the countdown, DROWNING_DAMAGE is applied once per frame until the game-over panel
        // is active.
        while (!InterfaceController.Instance.gameOverPanel.activeInHierarchy)
        {
            PlayerStats.instance.GetDamage(DROWNING_DAMAGE, GameItems.DamageType.Null, transform, default(Vector3), null);
            yield return null;
        }
    }

    void CheckUnderwater()
    {
        // Without a camera, IsUnderWater keeps its last value.
        if (_camera)
            IsUnderWater = _camera.position.y < WaterLevel;

        if (_oldUnderwater != IsUnderWater)
        {
            _oldUnderwater = IsUnderWater;
            OnStateChange();
        }
    }

    #endregion Public methods

}
