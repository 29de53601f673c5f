using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The target panel of the HUD: the name, health and taming bars of the last thing hit. It hides
/// itself a few seconds after the last hit.
/// </summary>
public class Interface_TargetInfo : MonoBehaviour
{
    private static Interface_TargetInfo _instance;

    /// <summary>
    /// Null when the scene has no target panel.
    /// </summary>
    public static Interface_TargetInfo instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<Interface_TargetInfo>();
            return _instance;
        }
    }

    [SerializeField] private GameObject _panel;
    [SerializeField] private Text _nameText;
    [SerializeField] private Image _healthFill;
    [SerializeField] private Image _tameFill;
    [SerializeField] private float _showTime = 3f;

    void Awake()
    {
        _instance = this;
        if (_panel != null)
            _panel.SetActive(false);
    }

    void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }

    /// <summary>
    /// Shows the health share (0..1) of a target that cannot be tamed.
    /// </summary>
    public void SetInto(float health, string targetName)
    {
        Show(targetName, health);
        if (_tameFill != null)
            _tameFill.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the taming and health shares (0..1) of a target.
    /// </summary>
    public void BarChanges(float tame, float health, string targetName)
    {
        Show(targetName, health);
        if (_tameFill != null)
        {
            _tameFill.gameObject.SetActive(true);
            _tameFill.fillAmount = tame;
        }
    }

    void Show(string targetName, float health)
    {
        if (_panel != null)
            _panel.SetActive(true);
        if (_nameText != null)
        {
            var localized = Localization.GetSourceName(targetName);
            _nameText.text = string.IsNullOrEmpty(localized) ? targetName : localized;
        }
        if (_healthFill != null)
            _healthFill.fillAmount = health;

        CancelInvoke("Hide");
        Invoke("Hide", _showTime);
    }

    void Hide()
    {
        if (_panel != null)
            _panel.SetActive(false);
    }
}
