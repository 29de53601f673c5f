/*
 * Pairs a UI Toggle with the value it stands for and keeps its ToggleSpriteSwap visuals in step
 * when the state is set from code. Both components are required and fetched lazily.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ToggleSpriteSwap))]
[RequireComponent(typeof(Toggle))]
public class ToggleSettingsView : MonoBehaviour {

    /// <summary>
    /// The value this toggle represents; CompareToggleValue checks it to find the toggle that
    /// matches a given setting.
    /// </summary>
    [SerializeField]
    private int _toggleValue;

    private Toggle _toggleComponent;
    public Toggle ToggleComponent
    {
        get
        {
            if (_toggleComponent == null)
            {
                _toggleComponent = transform.GetComponent<Toggle>();
            }
            return _toggleComponent;
        }
    }

    private ToggleSpriteSwap _toggleSpriteSwap;
    public ToggleSpriteSwap ToggleSpriteSwap
    {
        get
        {
            if (_toggleSpriteSwap ==null)
            {
                _toggleSpriteSwap = transform.GetComponent<ToggleSpriteSwap>();
            }
            return _toggleSpriteSwap;
        }
    }

    public int ToggleValue
    {
        get
        {
            return _toggleValue;
        }

    }

    public bool CompareToggleValue(int value)
    {
        return ToggleValue == value;
    }

    public bool IsOn
    {
        set
        {
            // Reading ToggleComponent here also fills _toggleComponent, which the sprite and text
            // refresh below read directly.
            if (ToggleComponent)
                ToggleComponent.isOn = value;

            if (ToggleSpriteSwap)
            {
                ToggleSpriteSwap.SetSprite(_toggleComponent);
                ToggleSpriteSwap.UpdateToggleText(_toggleComponent);
            }

            
        }
    }


}
