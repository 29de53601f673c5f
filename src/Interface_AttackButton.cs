using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The attack button of the HUD: shows the weapon in hand and its durability, or the bare-hand
/// icon when nothing is equipped.
/// </summary>
public class Interface_AttackButton : MonoBehaviour
{
    private static Interface_AttackButton _instance;

    public static Interface_AttackButton instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<Interface_AttackButton>();
            return _instance;
        }
    }

    [SerializeField] private Image _icon;
    [Tooltip("Icon shown with no weapon in hand.")]
    [SerializeField] private Sprite _defaultIcon;
    [SerializeField] private Image _durabilityFill;

    void Awake()
    {
        _instance = this;
    }

    void OnEnable()
    {
        EquipSystem.onWeaponDurabilityChanged += SetDurability;
    }

    void OnDisable()
    {
        EquipSystem.onWeaponDurabilityChanged -= SetDurability;
    }

    void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }

    /// <summary>
    /// Shows the weapon icon and its durability share (0..1).
    /// </summary>
    public void SetInfo(float durability, Sprite icon)
    {
        if (_icon != null)
            _icon.sprite = icon;
        if (_durabilityFill != null)
            _durabilityFill.gameObject.SetActive(true);
        SetDurability(durability);
    }

    public void SetDurability(float durability)
    {
        if (_durabilityFill != null)
            _durabilityFill.fillAmount = durability;
    }

    /// <summary>
    /// Back to bare hands: default icon, durability bar hidden.
    /// </summary>
    public void Disable()
    {
        if (_icon != null)
            _icon.sprite = _defaultIcon;
        if (_durabilityFill != null)
        {
            _durabilityFill.fillAmount = 0;
            _durabilityFill.gameObject.SetActive(false);
        }
    }
}
