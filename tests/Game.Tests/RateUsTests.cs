/*
 * After eight minutes of game time, closing the bag opens the rate-us prompt (HUD panel 9). Yes
 * stores RateUsState.Yes, opens the store page and returns to panel 1, and later the prompt stays
 * hidden.
 */
using GameUI.RateUs;
using UnityEngine;
using Xunit;

public class RateUsTests : GameSceneTest
{
    [Fact]
    public void AfterItsCooldownThePromptShowsOnTheReturnFromTheBagAndYesOpensTheStorePage()
    {
        StartNewGame();
        // Eight minutes into the game.
        Engine.RunFrame(8 * 60f);
        Frames(1);

        Assert.True(Boot.Press("Bag"));
        Assert.True(Boot.Press("CloseBag"));
        Assert.True(Hud.panels[9].activeSelf);
        // No page has been opened before the answer.
        Assert.Null(AndroidNativeUtility.LastOpenedUrl);

        Assert.True(Boot.Press("RateUsYes"));
        Assert.Equal((int)RateUsState.Yes, PlayerPrefs.GetInt("RateUsWindowState"));
        Assert.Contains("play.google.com", AndroidNativeUtility.LastOpenedUrl);
        Assert.True(Hud.panels[1].activeSelf);

        // The answer is kept: the prompt stays hidden.
        Assert.True(Boot.Press("Bag"));
        Assert.True(Boot.Press("CloseBag"));
        Assert.False(Hud.panels[9].activeSelf);
    }
}
