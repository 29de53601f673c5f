using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button that swaps between a normal and a blocked state: clickable with the normal label, or
/// not clickable with the blocked label. Added at run time by ItemDescription, so it finds its
/// Button and Text itself.
/// </summary>
public class SwappableButton : MonoBehaviour
{
    private Button _button;
    private Text _text;

    /// <summary>
    /// Sets interactability and the label (a "Game." localisation key, shown as is when missing).
    /// </summary>
    public void SwapAll(bool state, string normalKey, string blockedKey)
    {
        if (_button == null)
            _button = GetComponent<Button>();
        if (_text == null)
            _text = GetComponentInChildren<Text>();

        if (_button != null)
            _button.interactable = state;
        if (_text != null)
            _text.text = Localization.GetGameName(state ? normalKey : blockedKey);
    }
}
