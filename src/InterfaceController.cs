using System;
using System.Collections;
using GameEvents;
using GameUI.Shop;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD and panel hub of the game scene. Exactly one panel of <see cref="panels"/> is shown at a
/// time (by index or by object), the player canvas shows one of <see cref="PlayerTabs"/>, and every
/// switch is reported through <see cref="onSetActiveInterfacePanel"/> with the object shown.
/// Panel indexes as the callers use them: 1 the game HUD, 8 the chest, 9 the rate-us dialog.
/// </summary>
public class InterfaceController : MonoBehaviour
{
    private static InterfaceController _instance;

    /// <summary>
    /// The object set in Awake, or one found in the scene; null when the scene has no HUD.
    /// </summary>
    public static InterfaceController Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<InterfaceController>();
            return _instance;
        }
    }

    #region Inspector fields

    [Header("Panels")]
    [Tooltip("Panels switched by index; SetActivePanel shows one and hides the others.")]
    public GameObject[] panels;
    public GameObject gameCanvas;
    public GameObject PlayerCanvas;
    [Tooltip("Tabs of the player canvas (inventory, crafting...); SetActiveTab shows one.")]
    public GameObject[] PlayerTabs;
    public GameObject InventroyTab;
    public GameObject containerInventory;
    public GameObject gameOverPanel;

    [Header("HUD")]
    public PlayerControls _playerControls;
    public Toggle runToggle;
    public Toggle crouchToggle;
    public Image damageIndicator;
    [Tooltip("Full-screen image faded in and out by InterfaceSleep.")]
    public Image sleepImage;
    public Text levelText;
    public Image experienceFill;
    [Tooltip("Shown on the inventory button while the inventory is full.")]
    public GameObject inventoryFullMark;

    [Header("Stat bars (optional)")]
    public Image healthFill;
    public Image armorHealthFill;
    public GameObject armorIcon;
    public Image eatFill;
    public Image waterFill;
    public Image madnessFill;
    public Image beastHungerFill;
    public Image beastHealthFill;
    [Tooltip("Clock hand turned by the day time angle.")]
    public Transform timeArrow;

    #endregion

    /// <summary>
    /// Raised with the panel or tab just shown (null when every panel was hidden).
    /// </summary>
    public event Action<GameObject> onSetActiveInterfacePanel = go => { };

    private GameObject _activePanel;

    public GameObject ActivePanel
    {
        get { return _activePanel; }
    }

    void Awake()
    {
        _instance = this;
    }

    void OnEnable()
    {
        var events = EventManager.Instance;
        events.updateInterfaceHealth += OnHealth;
        events.updateInterfaceArmorHealth += OnArmorHealth;
        events.updateInterfaceArmorIcon += OnArmorIcon;
        events.updateInterfaceEat += OnEat;
        events.updateInterfaceWater += OnWater;
        events.updateInterfaceMadness += OnMadness;
        events.updateInterfaceBeastHunger += OnBeastHunger;
        events.updateInterfaceBeastHealth += OnBeastHealth;
        events.updateInterfaceTime += OnTime;
    }

    void OnDisable()
    {
        var events = EventManager.Instance;
        events.updateInterfaceHealth -= OnHealth;
        events.updateInterfaceArmorHealth -= OnArmorHealth;
        events.updateInterfaceArmorIcon -= OnArmorIcon;
        events.updateInterfaceEat -= OnEat;
        events.updateInterfaceWater -= OnWater;
        events.updateInterfaceMadness -= OnMadness;
        events.updateInterfaceBeastHunger -= OnBeastHunger;
        events.updateInterfaceBeastHealth -= OnBeastHealth;
        events.updateInterfaceTime -= OnTime;
    }

    void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }

    #region Panels

    /// <summary>
    /// Null-safe SetActive for a panel object.
    /// </summary>
    public static void SetActive(GameObject go, bool state)
    {
        if (go != null)
            go.SetActive(state);
    }

    /// <summary>
    /// Shows panels[index] and hides the others. An index outside the array is logged and ignored.
    /// </summary>
    public void SetActivePanel(int index)
    {
        if (panels == null || index < 0 || index >= panels.Length)
        {
            Debug.LogError("InterfaceController: no panel with index " + index);
            return;
        }
        SetActivePanel(panels[index]);
    }

    /// <summary>
    /// Shows the given panel and hides every other one in <see cref="panels"/>, and the panel shown
    /// before; null hides them all. A panel that is not in the array (settings, sensitivity) is
    /// shown alone as well.
    /// </summary>
    public void SetActivePanel(GameObject panel)
    {
        if (_activePanel != null && _activePanel != panel)
            _activePanel.SetActive(false);
        if (panels != null)
        {
            foreach (var p in panels)
            {
                if (p != null && p != panel)
                    p.SetActive(false);
            }
        }
        SetActive(panel, true);
        _activePanel = panel;
        onSetActiveInterfacePanel(panel);
    }

    /// <summary>
    /// Opens the player canvas on the given tab and hides its other tabs.
    /// </summary>
    public void SetActiveTab(GameObject tab)
    {
        if (PlayerCanvas != null && !PlayerCanvas.activeSelf)
            SetActivePanel(PlayerCanvas);

        if (PlayerTabs != null)
        {
            foreach (var t in PlayerTabs)
            {
                if (t != null && t != tab)
                    t.SetActive(false);
            }
        }
        SetActive(tab, true);
        onSetActiveInterfacePanel(tab);
    }

    public bool IsInventoryTab(GameObject go)
    {
        return go != null && go == InventroyTab;
    }

    /// <summary>
    /// True for the player canvas itself and for any of its tabs.
    /// </summary>
    public bool IsPlayerPanel(GameObject go)
    {
        if (go == null)
            return false;
        if (go == PlayerCanvas)
            return true;
        return PlayerTabs != null && Array.IndexOf(PlayerTabs, go) >= 0;
    }

    /// <summary>
    /// True while the in-game shop is open (its controller is active and enabled).
    /// </summary>
    public bool IsMarketActive()
    {
        var shop = FindObjectOfType<GameShopUIController>();
        return shop != null && shop.isActiveAndEnabled;
    }

    #endregion

    #region HUD

    /// <summary>
    /// Hides the attack button while locked, e.g. while an item is being placed.
    /// </summary>
    public void LockAttack(bool state)
    {
        if (_playerControls != null)
            SetActive(_playerControls.hit, !state);
    }

    public void UpdateInventoryButton(bool isFull)
    {
        SetActive(inventoryFullMark, isFull);
    }

    /// <summary>
    /// Shows the level and the share (0..1) of experience gathered towards the next level.
    /// </summary>
    public void SetExperience(string level, float progress)
    {
        if (levelText != null)
            levelText.text = level;
        if (experienceFill != null)
            experienceFill.fillAmount = progress;
    }

    /// <summary>
    /// Coroutine: fades the sleep image to the colour over the first half of the duration and
    /// back out over the second half. It runs on real time, so it also plays while time is paused.
    /// </summary>
    public IEnumerator InterfaceSleep(float duration, Color color)
    {
        if (sleepImage == null)
        {
            yield return new WaitForSecondsRealtime(duration);
            yield break;
        }

        var half = duration / 2f;
        var clear = new Color(color.r, color.g, color.b, 0f);
        sleepImage.enabled = true;
        sleepImage.gameObject.SetActive(true);

        for (float t = 0; t < half; t += Time.unscaledDeltaTime)
        {
            sleepImage.color = Color.Lerp(clear, color, t / half);
            yield return null;
        }
        sleepImage.color = color;

        for (float t = 0; t < half; t += Time.unscaledDeltaTime)
        {
            sleepImage.color = Color.Lerp(color, clear, t / half);
            yield return null;
        }
        sleepImage.color = clear;
        sleepImage.enabled = false;
    }

    #endregion

    #region Stat bars

    static void SetFill(Image image, float value)
    {
        if (image != null)
            image.fillAmount = value;
    }

    void OnHealth(object sender, FloatValue e) { SetFill(healthFill, e.val); }
    void OnArmorHealth(object sender, FloatValue e) { SetFill(armorHealthFill, e.val); }
    void OnEat(object sender, FloatValue e) { SetFill(eatFill, e.val); }
    void OnWater(object sender, FloatValue e) { SetFill(waterFill, e.val); }
    void OnMadness(object sender, FloatValue e) { SetFill(madnessFill, e.val); }
    void OnBeastHunger(object sender, FloatValue e) { SetFill(beastHungerFill, e.val); }
    void OnBeastHealth(object sender, FloatValue e) { SetFill(beastHealthFill, e.val); }
    void OnArmorIcon(bool state) { SetActive(armorIcon, state); }

    void OnTime(float rotationAngle)
    {
        if (timeArrow != null)
            timeArrow.localEulerAngles = new Vector3(0f, 0f, -rotationAngle);
    }

    #endregion
}
