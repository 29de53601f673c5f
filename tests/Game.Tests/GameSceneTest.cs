using System.Linq;
using GameItems;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

/// <summary>
/// A new game reached as a player reaches it: the content check (ContentManager), the menu's new game
/// (LevelLoader.NewGame), the loading screen, then GameScene with island_1000 streamed in around the player.
/// </summary>
public abstract class GameSceneTest : GameTest
{
    protected static PlayerStats Player => PlayerStats.instance;
    protected static InterfaceController Hud => InterfaceController.Instance;

    /// <summary>What the game's signals reported (the scene container's EventAggregator).</summary>
    protected static EventAggregator Events =>
        Object.FindObjectsOfType<SceneContext>().First(c => c.gameObject.scene.name == "GameScene").Container.Resolve<EventAggregator>();

    protected void StartNewGame()
    {
        Start();
        bool contentReady = false;
        ContentManager.OnBundlesLoaded += () => contentReady = true;
        Assert.True(RunUntil(() => contentReady && LevelLoader.Instance != null, 900), "content check and menu");
        LevelLoader.Instance.NewGame("GameScene");
        Assert.True(RunUntil(() => LocationManager_v2.instance != null && LocationManager_v2.instance.player != null
            && SceneManager.GetSceneByName("island_1000").isLoaded, 900), "island around the player");
        // The first-run tutorial asks for the camera sensitivity; the player confirms it.
        Assert.True(RunUntil(() => Boot.Press("SensitivityOk"), 300), "sensitivity asked");
        Frames(1);
    }

    /// <summary>Seconds of play at the host's frame rate.</summary>
    protected static void Seconds(float seconds)
    {
        Frames(Mathf.CeilToInt(seconds / Boot.FrameTime));
    }

    protected static int Count(AllItems item)
    {
        var record = InventoryDB.inventoryDB.GetRecord((int)item);
        return record == null ? 0 : record.count;
    }

    protected static void Give(AllItems item, int count)
    {
        InventoryDB.inventoryDB.AddItem((int)item, count);
    }

    /// <summary>Opens the bag (the HUD's bag button) and clicks the first slot that holds the item.</summary>
    protected static InventorySlot OpenSlot(AllItems item)
    {
        Find<UnityEngine.UI.Button>("Bag").onClick.Invoke();
        var slot = Hud.containerInventory.GetComponentsInChildren<InventorySlot>().First(s => s.items[0].id == (int)item);
        slot.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        return slot;
    }

    /// <summary>The Button behind a panel's Inspector field (a GameObject with the button).</summary>
    protected static UnityEngine.UI.Button Button(Component panel, string field)
    {
        return ((GameObject)panel.Get(field)).GetComponent<UnityEngine.UI.Button>();
    }

    protected static T Find<T>(string name) where T : Component
    {
        return Object.FindObjectsOfType<T>().First(c => c.name == name);
    }
}
