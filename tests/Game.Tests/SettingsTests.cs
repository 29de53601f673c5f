using HelperSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : GameSceneTest
{
    [Fact]
    public void SettingsAreAppliedAndKeptForTheMenu()
    {
        StartNewGame();
        var settings = SettingsController.Instance;
        settings.SetSound(false);
        settings.SetFog(true);
        settings.SetSettings(1);
        settings.SetAutoSavePeriod(300);
        settings.Save();

        Assert.Equal(0f, AudioListener.volume);
        Assert.True(RenderSettings.fog);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal(300, SaveController.instance.AutosavePeriod);

        LevelLoader.LoadLevel("MainMenu");
        Assert.True(RunUntil(() => GameObject.Find("MenuMusic") != null));
        Frames(2);
        Assert.Equal(0f, GameObject.Find("MenuMusic").GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void HintsTurnedOffInTheMenuStayOff()
    {
        Start();
        Assert.True(RunUntil(() => SingletonMonoBehaviour<HelperController>.HasInstance && SingletonMonoBehaviour<HelperController>.Instance.EventListener != null));
        Assert.True(Boot.Press("Settings"));
        Frames(1);
        var hints = GameObject.Find("Hints").GetComponent<Toggle>();
        Assert.True(hints.isOn);
        hints.isOn = false;
        Assert.False(SingletonMonoBehaviour<HelperController>.Instance.IsHelperEnabled);
        Assert.Contains("Hints settings change {state=off}", DevToDev.Analytics.RecordedEvents);

        Start();
        Assert.True(RunUntil(() => Boot.Press("Settings")));
        Frames(1);
        Assert.False(GameObject.Find("Hints").GetComponent<Toggle>().isOn);
    }
}
