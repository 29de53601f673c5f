using GameUI.RateUs;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RateUsTests : GameSceneTest
{
    [Fact]
    public void TheAnswerIsKeptAndYesOpensTheStorePage()
    {
        StartNewGame();
        // Within the cooldown after the game starts the prompt stays hidden.
        RateUsUIController.Instance.Show();
        Assert.Null(GameObject.Find("RateUsPanel"));

        SceneManager.LoadScene("RateUsWindow", LoadSceneMode.Additive);
        Assert.True(RunUntil(() => Boot.Press("RateUsLater")));
        Assert.Equal((int)RateUsState.Later, PlayerPrefs.GetInt("RateUsWindowState"));
        Assert.NotNull(GameObject.Find("HUD"));
        Assert.Null(AndroidNativeUtility.LastOpenedUrl);

        Assert.True(Boot.Press("RateUsYes"));
        Assert.Equal((int)RateUsState.Yes, PlayerPrefs.GetInt("RateUsWindowState"));
        Assert.Contains("play.google.com", AndroidNativeUtility.LastOpenedUrl);
        Assert.False(RateUsUIController.Instance.IsAvailable);
    }
}
