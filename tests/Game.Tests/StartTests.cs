/*
 * Runs the game from its first scene against a local content server. The tests check that the
 * server list is read and the config files are downloaded. When the server is stopped, they check
 * that the packaged balance is used instead. InGameTest adds a path from the menu through the
 * new-game screen into the game, which StartToGameTests uses for the stat-tick and save-and-load
 * checks.
 */
using System.IO;
using System.Linq;
using HelperSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    /// <summary>
    /// HasInstance is checked first, so Instance is only read when a controller exists; hints count
    /// as ready once its EventListener is set.
    /// </summary>
    static bool HintsReady { get { return SingletonMonoBehaviour<HelperController>.HasInstance && SingletonMonoBehaviour<HelperController>.Instance.EventListener != null; } }

    [Fact]
    public void ContentManagerReadsTheServerListAndDownloadsTheConfigFiles()
    {
        Start();
        // Verify's Start coroutine reads the settings; ContentManager's Init coroutine then downloads.
        Assert.True(RunUntil(() => File.Exists(Path.Combine(Data, "_globalMap.xml"))));
        Assert.True(Verify.Instance.JsonLoaded);
        // The content address must point at the loopback host on the primary bundle server's port,
        // built the same way here.
        Assert.Equal("http://127.0.0.1:" + Verify.Instance.PrimaryBundleServer.Port, ContentManager.SERVER_IP);
        // Servers.Content records each request path, so this shows the config was actually fetched
        // from the server.
        Assert.Contains(Servers.Content.Requests, r => r.EndsWith("ContentManagerConfig.txt"));
        Assert.True(File.Exists(Path.Combine(Data, "config")));
        // OnBundlesLoaded reaches the hints, and the menu is up.
        Assert.True(RunUntil(() => HintsReady));
        Assert.True(ContentManager.connected);
        Assert.True(SceneManager.GetSceneByName("MainMenu").isLoaded);
    }

    [Fact]
    public void WithoutTheContentServerTheStartTakesThePackagedConfig()
    {
        Start();
        // Stopping the server right after Start makes the download fail, so _shop.xml is never
        // written into Data.
        Servers.Content.Stop();
        Assert.True(RunUntil(() => HintsReady));
        Assert.False(ContentManager.connected);
        Assert.False(File.Exists(Path.Combine(Data, "_shop.xml")));
        // The balance comes from the packaged files instead.
        Assert.NotEmpty(BalanceManager.ShopBalance);
        Assert.NotEmpty(BalanceManager.SourceBalance);
    }
}

/// <summary>Tests that play from the first scene into the game, as a player does.</summary>
public abstract class InGameTest : GameTest
{
    protected static bool InGame
    {
        get
        {
            // All four must hold together: the player exists, GameScene is active, island_1000 is
            // loaded, and the loading scene is gone.
            return PlayerStats.instance != null && SceneManager.GetActiveScene().name == "GameScene"
                && SceneManager.GetSceneByName("island_1000").isLoaded && !SceneManager.GetSceneByName("loadingScene").isLoaded;
        }
    }

    /// <summary>From the first scene through the menu, the new-game screen and the comics into the game.</summary>
    protected void PlayANewGame()
    {
        Start();
        Assert.True(RunUntil(() => Boot.Press("NewGame")));
        Assert.True(Boot.Press("Play"));
        Assert.True(RunUntil(() => Boot.Press("Skip")));
        // Reaching the game takes longer than the menu steps, so the wait gets a limit of 1200.
        Assert.True(RunUntil(() => InGame, 1200));
    }
}

public class StartToGameTests : InGameTest
{
    [Fact]
    public void TheStartReachesTheGameWithThePlayersStatsTicking()
    {
        PlayANewGame();
        // Only the new-game path sets this; the load test below expects it false.
        Assert.True(MySingleton.isNewGame);
        float eat = PlayerStats.instance.Eat.CurrentValue, water = PlayerStats.instance.Water.CurrentValue;
        Frames(150);
        // A strict decrease over 150 frames shows that the stats tick on their own.
        Assert.True(PlayerStats.instance.Eat.CurrentValue < eat);
        Assert.True(PlayerStats.instance.Water.CurrentValue < water);
    }

    [Fact]
    public void AGameSavedInTheGameLoadsBackFromTheMenu()
    {
        PlayANewGame();
        PlayerStats.experience = 500;
        PlayerStats.instance.transform.position = new Vector3(60f, 0f, 70f);
        SaveController.instance.SaveAll(1);
        // Experience is cleared after saving, so reading 500 later can only come from slot 1.
        PlayerStats.experience = 0;

        LevelLoader.LoadLevel("MainMenu");
        Assert.True(RunUntil(() => Boot.Press("LoadGame")));
        Assert.True(Boot.Press("Slot1"));
        Assert.True(RunUntil(() => InGame, 1200));
        Assert.False(MySingleton.isNewGame);
        Assert.Equal(500, PlayerStats.experience);
        // Only x and z are compared, to one decimal place.
        Assert.Equal(60f, PlayerStats.instance.transform.position.x, 1);
        Assert.Equal(70f, PlayerStats.instance.transform.position.z, 1);
    }
}
