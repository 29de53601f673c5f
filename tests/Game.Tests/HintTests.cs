using System.Linq;
using GameUI.Helper;
using HelperSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Job 21: hints and the tutorial.</summary>
public class HintTests : GameSceneTest
{
    static HelperController Hints => SingletonMonoBehaviour<HelperController>.Instance;

    [Fact]
    public void AfterTheOpeningTheFirstTutorialHintShowsOnceUntilThePlayerTouchesAndIsSaved()
    {
        StartNewGame();
        Assert.False(Hints.IsShowing);

        // The new-game opening reports the first tutorial step after its 5 seconds.
        Assert.True(RunUntil(() => Hints.IsShowing, 300));
        Assert.True(Hints.IsComplete(HelperMessageType.TutorialPhase1));
        var message = Find<Text>("Message");
        string text = SmartLocalization.LanguageManager.Instance.GetTextValue("Helper.TutorialPhase1");
        Assert.True(RunUntil(() => message.text == text, 300));

        Input.SetMouseButton(0, true);
        Frames(2);
        Input.SetMouseButton(0, false);

        // The step ends a while after the touch, and the hint does not come back.
        Assert.True(RunUntil(() => !Hints.IsShowing, 300));
        Seconds(1f);
        Assert.False(Hints.IsShowing);

        SaveController.instance.SaveAll(0);
        Assert.Contains(HelperMessageType.TutorialPhase1.ToString(), SaveController.GetKey<string>("helperLocalProgress", 0));
    }

    [Fact]
    public void TheFirstRunAsksForTheSensitivityThenTheSettingsAndKeepsTheHudAwayUntilTheyAreSet()
    {
        Start();
        bool contentReady = false;
        ContentManager.OnBundlesLoaded += () => contentReady = true;
        Assert.True(RunUntil(() => contentReady && LevelLoader.Instance != null, 900));
        LevelLoader.Instance.NewGame("GameScene");

        GameObject panel = null;
        Assert.True(RunUntil(() => (panel = GameObject.Find("SensitivityPanel")) != null, 900));
        Assert.False(Hud.panels[1].activeSelf);
        Frames(30);
        Assert.False(Hud.panels[1].activeSelf);

        Assert.True(Boot.Press("SensitivityOk"));
        Frames(1);
        Assert.False(panel.activeSelf);
        Assert.True(Hud.panels[3].activeSelf);
        Assert.False(Hud.panels[1].activeSelf);
        Assert.True(Boot.Press("SettingsOk"));
        Frames(1);
        Assert.True(Hud.panels[1].activeSelf);
        Assert.False(Hud.panels[3].activeSelf);
    }
}
