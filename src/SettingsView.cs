/*
 * Each time the panel is enabled, copies the current values from SettingsController.ss into the
 * settings controls.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsView : MonoBehaviour
{
	[SerializeField]
	ToggleSettingsView soundToggle;
	[SerializeField]
	ToggleSettingsView fogToggle;
	[SerializeField]
	ToggleSettingsView colorCorrectionToggle;
	[SerializeField]
	Slider sensitivitySlider;
	[SerializeField]
	Slider cameraFarSlider;
	[SerializeField]
	Slider graphicsQualitySlider;
	[SerializeField]
	ToggleSettingsView[] _autosaveToggles;

	void OnEnable()
	{
		soundToggle.IsOn = SettingsController.Instance.ss.Sound;
		fogToggle.IsOn = SettingsController.Instance.ss.Fog;
		colorCorrectionToggle.IsOn = SettingsController.Instance.ss.ColorCorrection;
		sensitivitySlider.value = SettingsController.Instance.ss.Sensitivity;
		graphicsQualitySlider.value = SettingsController.Instance.ss.GraphicsQuality;

		// Turns on only the first autosave toggle whose value matches the stored period. If none
		// matches, no toggle changes.
		foreach (var toggles in _autosaveToggles)
		{
			if (toggles.CompareToggleValue(SettingsController.Instance.ss.AutosavePeriod))
			{
				toggles.IsOn = true;
				break;
			}
		}
	}
}
