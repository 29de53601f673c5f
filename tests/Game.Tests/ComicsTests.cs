/*
 * Drives the comics scene, whose slides are typed out and turned by the Next and Previous buttons,
 * by a mouse swipe or on their own, until Skip or the last slide sends the game to the loading
 * scene with GameScene as the level to load. View is looked up again on each read, so it stays
 * null until the scene has built its ComicsUIView. Typed folds that null check into the condition
 * the tests wait on.
 */
using GameUI.Comics;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ComicsTests : GameTest
{
    static ComicsUIView View { get { return Object.FindObjectOfType<ComicsUIView>(); } }

    /// <summary>
    /// True only once the view shows the given slide and the object named Text holds at least one
    /// character. Either part can still be false while the scene starts, so the tests poll it
    /// through RunUntil instead of asserting it once.
    /// </summary>
    static bool Typed(int slide)
    {
        var bubble = GameObject.Find("Text");
        return View != null && View.CurrentSlideID == slide && bubble != null && bubble.GetComponent<UnityEngine.UI.Text>().text.Length > 0;
    }

    [Fact]
    public void SlidesGoForwardAndBackThenSkipStartsTheGame()
    {
        Start(SceneSetups.ComicsScene);
        Assert.True(RunUntil(() => Typed(0)));
        Assert.True(Boot.Press("Next"));
        Assert.Equal(1, View.CurrentSlideID);
        Assert.True(Boot.Press("Previous"));
        Assert.Equal(0, View.CurrentSlideID);
        // A second Previous while on slide 0 keeps the index at 0, so it neither wraps nor goes
        // negative.
        Assert.True(Boot.Press("Previous"));
        Assert.Equal(0, View.CurrentSlideID);

        // A swipe to the left turns the page.
        Input.SetMousePosition(new Vector3(800f, 360f, 0f));
        // The button is held across two frames while the pointer moves 100 pixels to the left. By
        // release the page has turned from 0 to 1.
        Input.SetMouseButton(0, true);
        Frames(1);
        Input.SetMousePosition(new Vector3(700f, 360f, 0f));
        Frames(1);
        Input.SetMouseButton(0, false);
        Assert.Equal(1, View.CurrentSlideID);

        Assert.True(Boot.Press("Skip"));
        Assert.True(RunUntil(() => SceneManager.GetSceneByName("loadingScene").isLoaded));
        Assert.Equal("GameScene", LevelLoader.LevelToLoad);
        // Skipping from the comics marks a new game with saveID 0.
        Assert.True(MySingleton.isNewGame);
        Assert.Equal(0, MySingleton.saveID);
    }

    [Fact]
    public void UntouchedSlidesTurnByThemselvesToTheEnd()
    {
        Start(SceneSetups.ComicsScene);
        Assert.True(RunUntil(() => View != null && View.CurrentSlideID == 2, 900));
        // The page dots follow the slides.
        var dots = GameObject.Find("Pages").GetComponentsInChildren<UnityEngine.UI.Toggle>();
        // There is one dot for each of slides 0 to 2, and the dot at index 2 is on because the
        // view has reached the last slide.
        Assert.Equal(3, dots.Length);
        Assert.True(dots[2].isOn);
        Assert.True(RunUntil(() => LevelLoader.LevelToLoad == "GameScene", 600));
    }

    [Fact]
    public void NextBeforeTheFirstSlideShowsGoesToTheSecond()
    {
        Start(SceneSetups.ComicsScene);
        // Next is pressed as soon as Boot.Press reports success, which may be before slide 0 has
        // finished typing. The view still moves to slide 1 and types it.
        Assert.True(RunUntil(() => Boot.Press("Next")));
        Assert.Equal(1, View.CurrentSlideID);
        Assert.True(RunUntil(() => Typed(1)));
    }
}
