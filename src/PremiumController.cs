using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Premium options of the settings screen. Creative mode is a premium feature: it can only be
/// switched on in the premium build.
/// </summary>
public class PremiumController : MonoBehaviour
{
    [SerializeField] private Toggle _creativeToggle;

    public void SetCreativeMode(bool state)
    {
        MySingleton.isCreative = state && MySingleton.isPremium;
        if (_creativeToggle != null && _creativeToggle.isOn != MySingleton.isCreative)
            _creativeToggle.isOn = MySingleton.isCreative;
    }
}
