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

    /// <summary>A launch, until the content check has ended and the menu stands.</summary>
    protected void StartToMenu()
    {
        Start();
        bool contentReady = false;
        ContentManager.OnBundlesLoaded += () => contentReady = true;
        Assert.True(RunUntil(() => contentReady && LevelLoader.Instance != null, 900), "content check and menu");
    }

    protected void StartNewGame()
    {
        StartToMenu();
        LevelLoader.Instance.NewGame("GameScene");
        EnterGame();
    }

    /// <summary>A new game as the menu offers it: New game, the look's presses, Play, the comics skipped.</summary>
    protected void StartNewGame(params string[] look)
    {
        StartToMenu();
        Assert.True(Boot.Press("NewGame"));
        foreach (var press in look)
            Assert.True(Boot.Press(press));
        Assert.True(Boot.Press("Play"));
        Assert.True(RunUntil(() => Boot.Press("Skip"), 300), "comics");
        EnterGame();
    }

    void EnterGame()
    {
        Assert.True(RunUntil(() => LocationManager_v2.instance != null && LocationManager_v2.instance.player != null
            && SceneManager.GetSceneByName("island_1000").isLoaded, 900), "island around the player");
        // The first run asks for the camera sensitivity, then the start opens the settings; the player confirms both.
        Assert.True(RunUntil(() => Boot.Press("SensitivityOk"), 300), "sensitivity asked");
        Assert.True(RunUntil(() => Boot.Press("SettingsOk"), 30), "settings shown");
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

    /// <summary>Opens the item's slot in the bag and presses Place: the piece to place, following the view.</summary>
    protected static GameObject StartPlacing(AllItems item)
    {
        OpenSlot(item);
        Button(ItemDescription.Instance, "_placeButton").onClick.Invoke();
        Frames(2);
        return PlacingItemSystem.Instance.PlacingItem;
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

    /// <summary>The first boar of island_1000's nest: a new game's nest sends out its flock one a minute.</summary>
    protected static AI.SmartAI FirstBoar()
    {
        var nest = Find<SmartAIGroup>("BoarGroup");
        Engine.RunFrame(61f);
        Assert.True(Boot.RunUntil(() => nest.Ai.Count > 0, 5), "a boar from the nest");
        Engine.RunFrame(Boot.FrameTime);
        return nest.Ai[0];
    }

    /// <summary>Tames the nest's first boar with two feeds of 60 (its bar is its health, 101).</summary>
    protected static AI.SmartAI TameABoar()
    {
        var boar = FirstBoar();
        StandBy(boar, 3f);
        boar.GetTame(60);
        boar.GetTame(60);
        return boar;
    }

    /// <summary>Stands the player on the ground that far east of the animal.</summary>
    protected static void StandBy(AI.SmartAI animal, float distance)
    {
        var at = animal.transform.position;
        PlayerStats.instance.transform.position = new Vector3(at.x + distance, SceneSetups.GroundHeight, at.z);
    }

    protected static Animator Anim => PlayerAttack.instance.anim;

    /// <summary>Stands the player at the spot and turns the view (the camera rig) to the yaw and pitch.</summary>
    protected static void Stand(Vector3 position, float yaw, float pitch = 0f)
    {
        Player.transform.position = position;
        var rig = CameraSetup.Instance.transform;
        rig.rotation = Quaternion.Euler(pitch, yaw, 0f);
        Control.ThirdPersonUserControl.instance._camV = pitch;
        Frames(2);
    }

    /// <summary>
    /// Stands 3 m out from the placed piece's build point on that side, looking down at it, so the next preview snaps
    /// there; returns the point.
    /// </summary>
    protected static Vector3 AimAtBuildPoint(GameObject piece, Vector2 side)
    {
        var end = piece.GetComponentsInChildren<PlaceItem>().Single(p => p.pointDelta == side).transform.position;
        var away = (end - piece.transform.position).normalized;
        Stand(end + away * 3f, Quaternion.LookRotation(-away).eulerAngles.y, Mathf.Atan2(1.6f, 3f) * Mathf.Rad2Deg);
        return end;
    }

    /// <summary>A short tap in the middle of the screen (the "Pickup" touch area).</summary>
    protected static void Tap()
    {
        CnControls.CnInputManager.PressButton(PlayerAttack.attackButtonName, new Vector3(Screen.width / 2f, Screen.height / 2f));
        Frames(1);
        CnControls.CnInputManager.ReleaseButton(PlayerAttack.attackButtonName);
        Frames(2);
    }

    /// <summary>The swing's animation reaches its hit (the clip's AttackMarker curve).</summary>
    protected static void SwingLands()
    {
        Anim.SetFloat("AttackMarker", 1f);
        Frames(2);
        Anim.SetFloat("AttackMarker", 0f);
    }

    protected static void Wield(AllItems item)
    {
        Give(item, 1);
        GameEvents.EventManager.Instance.OnEquip((int)item);
    }

    /// <summary>Saves the game to slot 0 and loads the slot from the main menu, as a player does.</summary>
    protected static void SaveAndLoad()
    {
        SaveController.instance.SaveAll(0);
        LoadSlotFromMenu();
    }

    /// <summary>Goes to the main menu and loads slot 0, until the player stands on island_1000 again.</summary>
    protected static void LoadSlotFromMenu()
    {
        LevelLoader.LoadLevel("MainMenu");
        Assert.True(Boot.RunUntil(() => Boot.Press("LoadGame")));
        LoadSlot(0);
    }

    /// <summary>Presses the main menu's Load panel's slot, until the player stands on island_1000 again.</summary>
    protected static void LoadSlot(int slot)
    {
        Assert.True(Boot.Press("Slot" + slot));
        Assert.True(Boot.RunUntil(() => SceneManager.GetActiveScene().name == "GameScene" && SceneManager.GetSceneByName("island_1000").isLoaded
            && LocationManager_v2.instance.player != null, 900), "the slot loaded");
        // The start opens the settings (the sensitivity was asked on the first run); the player confirms them.
        Assert.True(Boot.RunUntil(() => Boot.Press("SettingsOk"), 30), "settings shown");
    }
}
