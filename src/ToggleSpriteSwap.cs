/*
 * Swaps a toggle's image between on and off sprites and shows or hides related text objects. When
 * _listenToggle is set, it follows the toggle's value changes by itself. Otherwise other scripts
 * drive it through these methods.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleSpriteSwap : MonoBehaviour {

    [SerializeField]
    private Image tergetGraphic;
    [SerializeField]
    private Sprite on;
    [SerializeField]
    private Sprite off;
    [SerializeField]
    private Text _text;
    [SerializeField]
    private GameObject _onText;
    [SerializeField]
    private GameObject _offText;


    [SerializeField]
    private bool _listenToggle;

    [SerializeField]
    private Toggle _toggle;
    public Toggle ToggleComponent
    {
        get
        {
            if (_toggle == null)
            {
                _toggle = base.GetComponent<Toggle>();
            }
            return _toggle;
        }
    }

    public void SetSprite(Toggle toggle)
    {

        tergetGraphic.sprite = (!toggle.isOn) ? off : on;
        SetText(toggle.isOn);
    }
    /// <summary>
    /// This bool overload is the one registered with onValueChanged, so a listening instance
    /// updates the sprite only and not the text.
    /// </summary>
    public void SetSprite(bool state)
    {
        tergetGraphic.sprite = (!state) ? off : on;
    }
    /// <summary>
    /// Context-menu action that flips the toggle and then refreshes both the sprite and the text.
    /// </summary>
    [ContextMenu("Swap Toggle")]
    public void SwapToggleState()
    {
        ToggleComponent.isOn = !ToggleComponent.isOn;
        SetSprite(ToggleComponent);
    }

    public void SetText(bool state)
    {
        // Optional: with no text assigned, only the sprite changes.
        if (_text == null) return;
        _text.gameObject.SetActive(state);
		_text.enabled = state;
    }

    void OnEnable()
    {
        if (_listenToggle)
        {
            ToggleComponent.onValueChanged.AddListener(SetSprite);
        }
    }

    /// <summary>
    /// Removes the listener added in OnEnable, so re-enabling does not register it twice.
    /// </summary>
    void OnDisable()
    {
        if (_listenToggle)
        {
            ToggleComponent.onValueChanged.RemoveListener(SetSprite);
        }
    }

    public void UpdateToggleText(Toggle toggle)
    {

        // When both objects are assigned, exactly one of them is active.
        if (_onText)
        {
            _onText.SetActive(toggle.isOn);
        }
        if (_offText)
        {
            _offText.SetActive(!toggle.isOn);
        }
    }

}
