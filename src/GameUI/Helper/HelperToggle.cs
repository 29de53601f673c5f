/*
 * Binds a settings toggle to the helper's on/off state: on enable it copies the controller's
 * current state into the toggle and its sprite, and on click it logs an analytics event and passes
 * the toggle value to the controller, if one exists.
 */
using DevToDev;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.Helper
{
    public class HelperToggle : MonoBehaviour
    {
        [SerializeField]
        Toggle _toggle;
        [SerializeField]
        ToggleSpriteSwap _toggleSwap;

        void OnEnable()
        {
            if(SingletonMonoBehaviour<HelperSystem.HelperController>.HasInstance)
            {
                _toggle.isOn = SingletonMonoBehaviour<HelperSystem.HelperController>.Instance.IsHelperEnabled;
                _toggleSwap.SetSprite(_toggle);
            }
        }

        public void OnToggleClick()
        {
            // The analytics event is sent even when no controller exists.
            var data = new CustomEventParams();
            data.AddParam("state", _toggle.isOn ? "on" : "off");
            DevToDev.Analytics.CustomEvent("Hints settings change", data);
            
            if (SingletonMonoBehaviour<HelperSystem.HelperController>.HasInstance)
            {
                SingletonMonoBehaviour<HelperSystem.HelperController>.Instance.SetHelperState(_toggle.isOn);
            }
        }
    }
}
