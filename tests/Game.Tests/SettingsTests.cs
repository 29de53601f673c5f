/*
 * Tests the settings. In game, the dialog's sound, fog, quality, sensitivity and autosave choices
 * take effect on OK. A swipe turns the player and camera by the sensitivity. After SaveAll(0) and
 * a relaunch, the menu music and the loaded game read the same values back. In the menu, turning
 * hints off disables the helper, records an analytics event and stays off after a relaunch.
 */
using CnControls;
using HelperSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : GameSceneTest
{
    [Fact]
    public void SettingsChangedInTheDialogAreAppliedAndKeptAcrossARelaunch()
    {
        StartNewGame();
        Assert.True(Boot.Press("Settings"));
        Find<Toggle>("Sound").isOn = false;
        Find<Toggle>("Fog").isOn = true;
        Find<Slider>("GraphicsQuality").value = 1;
        Find<Slider>("Sensitivity").value = 3;
        // The Autosave300 toggle sets a 300-second autosave period, checked after OK and again
        // after the relaunch.
        Find<Toggle>("Autosave300").isOn = true;
        Assert.True(Boot.Press("SettingsOk"));

        Assert.Equal(0f, AudioListener.volume);
        Assert.True(RenderSettings.fog);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal(300, SaveController.instance.AutosavePeriod);
        // A second's swipe turns the player, and the third-person camera about it, 3 degrees a unit.
        var camera = Player.GetComponent<PlayerAnimator>().camTP.camTrans;
        float yaw = Player.transform.eulerAngles.y, cameraYaw = camera.localEulerAngles.y;
        // An axis of 10 held for one second at sensitivity 3 is about 30 degrees, hence the 29 to
        // 32 range for both the player and the camera.
        CnInputManager.SetAxis("MouseTouchX", 10f);
        Seconds(1f);
        CnInputManager.SetAxis("MouseTouchX", 0f);
        Assert.InRange(Mathf.DeltaAngle(yaw, Player.transform.eulerAngles.y), 29f, 32f);
        Assert.InRange(Mathf.DeltaAngle(cameraYaw, camera.localEulerAngles.y), 29f, 32f);
        // Saves to slot 0 so that the relaunch has a game to load.
        SaveController.instance.SaveAll(0);

        // A relaunch: the menu and the game loaded from the slot read them back from settings.xml.
        StartToMenu();
        Assert.True(RunUntil(() => GameObject.Find("MenuMusic") != null, 900));
        Frames(2);
        // The menu music's volume of 0 shows that the sound setting was read back before the game
        // was loaded.
        Assert.Equal(0f, GameObject.Find("MenuMusic").GetComponent<AudioSource>().volume);
        LoadSlotFromMenu();
        Assert.Equal(0f, AudioListener.volume);
        Assert.True(RenderSettings.fog);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal(300, SaveController.instance.AutosavePeriod);
        Assert.Equal(3f, Control.ThirdPersonUserControl.instance.Sensetivity);
    }

    [Fact]
    public void HintsTurnedOffInTheMenuStayOff()
    {
        Start();
        // Waits until the helper controller exists and has its event listener before the settings
        // are opened.
        Assert.True(RunUntil(() => SingletonMonoBehaviour<HelperController>.HasInstance && SingletonMonoBehaviour<HelperController>.Instance.EventListener != null));
        Assert.True(Boot.Press("Settings"));
        Frames(1);
        var hints = GameObject.Find("Hints").GetComponent<Toggle>();
        Assert.True(hints.isOn);
        hints.isOn = false;
        Assert.False(SingletonMonoBehaviour<HelperController>.Instance.IsHelperEnabled);
        // Turning the toggle off records the analytics event with state=off.
        Assert.Contains("Hints settings change {state=off}", DevToDev.Analytics.RecordedEvents);

        Start();
        Assert.True(RunUntil(() => Boot.Press("Settings")));
        Frames(1);
        Assert.False(GameObject.Find("Hints").GetComponent<Toggle>().isOn);
    }
}
