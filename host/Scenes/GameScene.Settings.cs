// GameScene's settings dialog (InterfaceController panels[3], SettingsController's settingsCanvas) with the controls
// SettingsView shows and SettingsController applies, the HUD button that opens it and the confirm that keeps them;
// the hint reporters of the tutorial's steps; the character's listeners of the controls' sensitivity and swimming.
using Control;
using GameUI.Helper;
using HelperSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Inspector;

public static partial class SceneSetups
{
    /// <summary>GameScene's part (called from its setup once the HUD and the tutorial stand).</summary>
    static void GameSettings(InterfaceController ui, TutorialSystem tutorial)
    {
        var settings = SettingsController.Instance;
        var panel = ui.panels[3];
        var hud = ui.panels[1].transform;
        Btn("Settings", hud, settings.OpenDialog);

        // The settings dialog: each control calls its setter (each stands as the default settings have it); the
        // view (after the controls, so that they are enabled first) shows the settings as the dialog opens; the
        // confirm saves them (settings.xml) and, on the start's settings step, lets the tutorial go on.
        var periods = panel.AddComponent<ToggleGroup>();
        var sound = SettingsToggle("Sound", panel, settings.SetSound, true);
        var fog = SettingsToggle("Fog", panel, settings.SetFog, false);
        var colorCorrection = SettingsToggle("ColorCorrection", panel, settings.SetColorCorection, true);
        SettingsToggle("WaterReflection", panel, settings.SetWaterReflection, true);
        var sensitivity = SettingsSlider("Sensitivity", panel, 1, 10, 7, settings.SetSensitivity);
        var cameraFar = SettingsSlider("CameraFar", panel, 500, 2000, 2000, settings.SetCameraFar);
        var quality = SettingsSlider("GraphicsQuality", panel, 0, QualitySettings.names.Length - 1, 2, settings.ChangeGraphic);
        var autosave = new[] { AutosaveToggle(300, periods, settings), AutosaveToggle(600, periods, settings), AutosaveToggle(900, periods, settings) };
        var hints = SettingsToggle("Hints", panel, null, true).ToggleComponent;
        var hintsToggle = hints.gameObject.AddComponent<HelperToggle>().Set("_toggle", hints).Set("_toggleSwap", hints.GetComponent<ToggleSpriteSwap>());
        hints.onValueChanged.AddListener(_ => hintsToggle.OnToggleClick());
        Btn("SettingsDefault", panel.transform, settings.DefSet);
        Btn("SettingsOk", panel.transform, () => { settings.Save(); ui.SetActivePanel(1); tutorial.SetSettingsFlag(true); });
        Add<SettingsView>("SettingsView", panel.transform).Set("soundToggle", sound).Set("fogToggle", fog)
            .Set("colorCorrectionToggle", colorCorrection).Set("sensitivitySlider", sensitivity).Set("cameraFarSlider", cameraFar)
            .Set("graphicsQualitySlider", quality).Set("_autosaveToggles", autosave);

        // The tutorial's steps (each waits for the one before to close): the element a step's hint points to reports
        // the next as the player touches it, the stick the look step, the touch pad the use and the equip steps. The
        // use button, pressed all through play, reports none: the equip step does not wait for the use step.
        Reporter(Add<RectTransform>("Joystick", hud).gameObject, HelperEventType.TutorialPhase2);
        Reporter(Add<RectTransform>("TouchPad", hud).gameObject, HelperEventType.TutorialPhase3, HelperEventType.TutorialPhase4);

        // The character hears the sensitivity chosen and the swimming state.
        var control = Object.FindObjectOfType<ThirdPersonUserControl>();
        UserControl.onChangeSensetivity += control.SetSensetivity;
        UserControl.onChangeSensetivity += control.GetComponent<PlayerAnimator>().camTP.SetSensetivity;
        UserControl.onSetSwim += control.SetSwim;
    }

    /// <summary>A settings toggle (its sprite swapped as it turns) whose change calls the setter with the toggle.</summary>
    static ToggleSettingsView SettingsToggle(string name, GameObject panel, System.Action<Toggle> setter, bool isOn, int value = 0)
    {
        var toggle = Add<Toggle>(name, panel.transform);
        toggle.isOn = isOn;
        toggle.gameObject.AddComponent<ToggleSpriteSwap>().Set("tergetGraphic", toggle.gameObject.AddComponent<Image>())
            .Set("_toggle", toggle).Set("_listenToggle", true);
        if (setter != null) toggle.onValueChanged.AddListener(_ => setter(toggle));
        return toggle.gameObject.AddComponent<ToggleSettingsView>().Set("_toggleValue", value);
    }

    static Slider SettingsSlider(string name, GameObject panel, float min, float max, float value, System.Action<Slider> setter)
    {
        var slider = Add<Slider>(name, panel.transform);
        slider.wholeNumbers = true;
        slider.minValue = min;
        slider.maxValue = max;
        slider.value = value;
        slider.onValueChanged.AddListener(_ => setter(slider));
        return slider;
    }

    /// <summary>One of the autosave period toggles (its value in seconds), in the periods' group.</summary>
    static ToggleSettingsView AutosaveToggle(int period, ToggleGroup group, SettingsController settings)
    {
        ToggleSettingsView view = null;
        view = SettingsToggle("Autosave" + period, group.gameObject, _ => settings.SetAutoSavePeriod(view), false, period);
        view.ToggleComponent.group = group;
        return view;
    }

    /// <summary>A HUD element whose touch reports the hint events.</summary>
    static void Reporter(GameObject element, params HelperEventType[] reports)
    {
        var reporter = element.AddComponent<HelperUIReporter>();
        var trigger = element.AddComponent<EventTrigger>();
        foreach (var report in reports)
        {
            var touch = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
            touch.callback.AddListener(_ => reporter.ReportEvent((int)report));
            trigger.triggers.Add(touch);
        }
    }
}
