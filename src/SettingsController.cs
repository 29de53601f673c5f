/*
 * Holds the player's settings in ss and applies each value to the engine, the cameras and other
 * game systems, writing every change back into ss. UI Toggle and Slider overloads forward to the
 * typed setters. SetupSettings applies a whole set at once. Near cameras are switched off while
 * the inventory tab is the active interface panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityStandardAssets.ImageEffects;
using GALMEZA.Patterns;
using DevToDev;

public class SettingsController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake. Instance falls back to FindObjectOfType when this is null or refers to a
	/// destroyed object.
	/// </summary>
	static SettingsController instance;
	public bool isFirstPersonMode = true;
	[SerializeField]
	GameObject settingsCanvas;

	public SettingsSerializable ss = new SettingsSerializable(true, false, true, true, 2, 7, 2000f, 2, 600);

	Camera _TPCamera;
	Camera _FPCamera;
	Camera _NPCamera;

	public Behaviour[] EnableHight;

	[SerializeField]
	Transform skySphere;
	public static bool fogState;

	[SerializeField]
	Color underWaterColor;

	public EventHandler ExitSettingsDialog;
	/// <summary>
	/// When set, Start forces quality level 4 and neither applies nor saves ss.
	/// </summary>
	public static bool forceLow;

	public static SettingsController Instance
	{
		get
		{
			if (!instance)
			{
				instance = FindObjectOfType<SettingsController>();
			}

			return instance;
		}
	}

	public Camera TPCamera
	{
		get
		{
			return _TPCamera ?? (_TPCamera = Singleton<CameraSetup>.Instance.TPCamera);
		}
	}

	public Camera FPCamera
	{
		get
		{
			return _FPCamera ?? (FPCamera = Singleton<CameraSetup>.Instance.FPCamera);
		}
		set
		{
			_FPCamera = value;
		}
	}

	public Camera NPCamera
	{
		get
		{
			return _NPCamera ?? (_NPCamera = Singleton<CameraSetup>.Instance.NPCamera);
		}
	}

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		// Without forceLow, the defaults in ss are applied and saved only for a new game or when
		// SaveLoadSetting.Load returns false.
		if (forceLow)
		{
			QualitySettings.SetQualityLevel(4);
		}
		else if (MySingleton.isNewGame || !SaveLoadSetting.Load())
		{
			SetupSettings(ss);
			SaveLoadSetting.Save(ss);
		}
	}
	void OnEnable()
	{
		if (InterfaceController.Instance)
		{
			// Subscribes only if an InterfaceController exists when this component is enabled.
			InterfaceController.Instance.onSetActiveInterfacePanel += ActivateCamera;
		}

	}

	void OnDisable()
	{
		InterfaceController.Instance.onSetActiveInterfacePanel -= ActivateCamera;
	}

	void ActivateCamera(GameObject go)
	{
		// Disables the near cameras while the inventory tab is shown and re-enables them for any
		// other panel.
		SetCamerasEnable(go != InterfaceController.Instance.InventroyTab);
	}

	public void DefSet()
	{
		ss = new SettingsSerializable(true, false, false, false, 2, 7, 1500f, 2, 600);
		SetupSettings(ss);
		SaveLoadSetting.Save(ss);
	}

	public void Save()
	{
		SaveLoadSetting.Save(ss);
	}

	public void SetupSettings(SettingsSerializable settings)
	{
		SetSound(settings.Sound);
		SetFog(settings.Fog);
		SetColorCorection(settings.ColorCorrection);
		SetWaterReflections(settings.WaterReflection);
		SetSensitivity(settings.Sensitivity);
		SetAutoSavePeriod(settings.AutosavePeriod);
		SetSettings(settings.GraphicsQuality);
		// Assigned last, so whatever the setters wrote into the previous ss is replaced by the
		// incoming set as a whole.
		ss = settings;
	}

	public void SetFog()
	{
		SetFog(fogState, GameWater.IsUnderWater);
	}

	public void SetFog(Toggle togle)
	{
		SetFog(togle.isOn, GameWater.IsUnderWater);
	}

	public void SetFog(bool state)
	{
		SetFog(state, GameWater.IsUnderWater);
	}

	/// <summary>
	/// Every SetFog overload ends here, storing the state in ss and pushing it to
	/// RenderSettings.fog.
	/// </summary>
	public void SetFog(bool state, bool isUnderWater)
	{
		ss.Fog = state;
		RenderSettings.fog = state;
	}

	public void SetCamerasEnable(bool state)
	{
		if (NPCamera != null)
		{
			NPCamera.enabled = state;
		}

		// Reads the field rather than FPCamera, so the first-person camera changes only after it
		// has been fetched.
		if (_FPCamera != null)
		{
			_FPCamera.enabled = state;
		}
	}

	public void SetActiveNearCameras(bool state)
	{
		if (NPCamera)
		{
			NPCamera.enabled = state;
		}
		if (_FPCamera)
		{
			_FPCamera.enabled = state;
		}
	}

	Camera nearplaneCamera;
	public Camera GetNPCamera()
	{
		// Caches _FPCamera on the first call that finds it non-null and returns null until then.
		return nearplaneCamera ?? (nearplaneCamera = _FPCamera);
	}

	#region Sound

	public void SetSound(bool enable)
	{
		ss.Sound = enable;
		GameEvents.EventManager.Instance.SetSoundEnabled(enable);
	}

	public void SetSound(Toggle toggle)
	{
		SetSound(toggle.isOn);
		CustomEventParams p = new CustomEventParams();
		p.AddParam("state", (toggle.isOn ? "on" : "off"));
		DevToDev.Analytics.CustomEvent("Sound settings change", p);
	}

	#endregion

	#region ColorCorrection

	ColorCorrectionCurves cc;
	public ColorCorrectionCurves CC
	{
		set
		{
			cc = value;
			// A component assigned after settings load takes the stored state at once.
			// SetColorCorection records the choice in ss even when no component has been set yet.
			cc.enabled = ss.ColorCorrection;
		}
	}

	public void SetColorCorection(bool enable)
	{
		ss.ColorCorrection = enable;

		if (cc != null)
		{
			cc.enabled = enable;
		}
	}

	public void SetColorCorection(Toggle toggle)
	{
		SetColorCorection(toggle.isOn);
	}

	#endregion

	#region WaterReflections

	public void SetWaterReflections(bool enable)
	{
		ss.WaterReflection = enable;
		GameEvents.EventManager.Instance.SetWaterReflection(enable);
	}

	public void SetWaterReflection(Toggle toggle)
	{
		SetWaterReflections(toggle.isOn);
	}

	#endregion

	#region Sensitivity

	public void SetSensitivity(int value)
	{
		ss.Sensitivity = value;
		UserControl.Instance.ChangeSensetivity(value);
	}

	public void SetSensitivity(Slider slider)
	{
		SetSensitivity((int)slider.value);
	}

	#endregion

	#region Settings

	public void ChangeGraphic(Slider slider)
	{
		SetSettings((int)slider.value);
	}

	public void SetSettings(int value)
	{
		ss.GraphicsQuality = value;
		// For example, quality 2 gives a shader LOD cap of 300 and quality 0 gives 100.
		Shader.globalMaximumLOD = 100 + value * 100;
		Shader.globalMaximumLOD = 100 + value * 100;
		QualitySettings.SetQualityLevel(value);
	}

	public void SetCameraFar(Slider slider)
	{
		SetCameraFar(slider.value);
	}

	public void SetCameraFar(float value)
	{
		ss.CameraFarPlane = value;

		if (_FPCamera != null)
		{
			_FPCamera.farClipPlane = value;
		}

		if (skySphere)
		{
			// The sky sphere's scale follows the far plane minus 3, so a far plane of 2000 gives a
			// scale of 1997.
			skySphere.localScale = Vector3.one * (value - 3);
		}

	}

	#endregion

	#region Autosave

	public void SetAutoSavePeriod(ToggleSettingsView toggleSettings)
	{
		// Toggles in a group fire when switched off as well as on; only the toggle being turned on
		// changes the period.
		if (!toggleSettings.ToggleComponent.isOn)
		{
			return;
		}

		GameEvents.EventManager.Instance.ChangeAutosavePeriod(toggleSettings.ToggleValue);
		ss.AutosavePeriod = toggleSettings.ToggleValue;
	}

	public void SetAutoSavePeriod(int value)
	{
		GameEvents.EventManager.Instance.ChangeAutosavePeriod(value);
		ss.AutosavePeriod = value;

	}

	#endregion

	#region dialog

	public void OpenDialog()
	{
		InterfaceController.Instance.SetActivePanel(settingsCanvas);
		SunController.SetTimeScale(1);
	}

	#endregion
}
