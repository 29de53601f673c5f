/*
 * On enable, shows its slot's image through SwapImage with ".png".
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveSlot : SwappableSlot {
    [SerializeField]
    private int _saveID;

    private void OnEnable()
    {
        SwapImage(_saveID, GetComponent<Image>(), ".png");
    }
}
