using System.Collections.Generic;
using System.IO;
using System.Linq;
using HelperSystem;
using SmartLocalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Hints and the tutorial.</summary>
public class HintTests : GameSceneTest
{
    static HelperController Hints => SingletonMonoBehaviour<HelperController>.Instance;

    /// <summary>The hints shown, in turn (recorded from the start of the game).</summary>
    readonly List<HelperMessageType> shown = new List<HelperMessageType>();

    void StartRecordedGame()
    {
        StartNewGame();
        Hints.OnCompleteCondition += shown.Add;
    }

    /// <summary>A touch on the HUD element (the stick, the touch pad): the finger down on it, then up.</summary>
    static void Touch(string element)
    {
        Input.SetMouseButton(0, true);
        Find<EventTrigger>(element).OnPointerDown(new PointerEventData(EventSystem.current));
        Frames(2);
        Input.SetMouseButton(0, false);
    }

    /// <summary>Waits for the hint's message, typed out in full, on screen.</summary>
    static void Shows(HelperMessageType message, int frames = 600)
    {
        string text = LanguageManager.Instance.GetTextValue("Helper." + message);
        Assert.True(RunUntil(() => Object.FindObjectsOfType<Text>().Any(t => t.name == "Message" && t.text == text), frames), message + " shown");
        Assert.True(Hints.IsShowing);
    }

    /// <summary>Each hint that comes shows its message, the game standing still under it until its Close.</summary>
    void CloseHints()
    {
        while (RunUntil(() => Hints.IsShowing, 60))
        {
            Shows(shown.Last());
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Boot.Press("Close"));
            // The game goes on, unless a low-stat hint opened the shop (which keeps it still).
            Assert.Equal(Hud.IsMarketActive() ? 0f : 1f, Time.timeScale);
            Frames(1);
        }
    }

    [Fact]
    public void TheTutorialStepsFollowOneAnotherThenEachHintShowsOnceAndNoneWhenTurnedOff()
    {
        StartRecordedGame();
        Assert.False(Hints.IsShowing);

        // After the opening: walk with the stick, look with the touch pad, use what is near, then equip.
        Shows(HelperMessageType.TutorialPhase1, 300);
        Touch("Joystick");
        Shows(HelperMessageType.TutorialPhase2);
        Touch("TouchPad");
        Shows(HelperMessageType.TutorialPhase3);
        Player.transform.position = Find<GameItems.DB_Core>("Banana").transform.position + Vector3.right;
        Frames(2);
        Assert.True(Boot.Press("Use"));
        Shows(HelperMessageType.TutorialPhase4);

        // The last step and the hint the banana raised (held back until the tutorial completes) close in turn.
        CloseHints();
        Assert.True(Hints.IsTutorialComplete());
        Seconds(1f);
        Assert.False(Hints.IsShowing);
        Assert.Equal(new[] { HelperMessageType.TutorialPhase1, HelperMessageType.TutorialPhase2, HelperMessageType.TutorialPhase3,
            HelperMessageType.TutorialPhase4, HelperMessageType.DetectResource }, shown);
        SaveController.instance.SaveAll(0);
        Assert.Contains(HelperMessageType.TutorialPhase4.ToString(), SaveController.GetKey<string>("helperLocalProgress", 0));

        // Hints turned off in the settings: low sanity raises none.
        Assert.True(Boot.Press("Settings"));
        Find<Toggle>("Hints").isOn = false;
        Assert.True(Boot.Press("SettingsOk"));
        Player.Madness.CurrentValue = Player.Madness.MaxValue * 0.2f;
        Seconds(2f);
        Assert.False(Hints.IsShowing);
    }

    [Fact]
    public void AfterALoadWithAPetThePetAndLowSanityHintsShowAndClose()
    {
        StartRecordedGame();
        TameABoar();
        SaveAndLoad();

        CloseHints();
        Assert.Contains(HelperMessageType.PetFirstTame, shown);
        Player.Madness.CurrentValue = Player.Madness.MaxValue * 0.2f;
        CloseHints();
        Assert.Equal(HelperMessageType.StatsLowMadness, shown.Last());
    }

    [Fact]
    public void TheFirstShopPressBringsItsHintAndAClosedLowHealthHintOpensTheShopOnTheFood()
    {
        StartRecordedGame();
        SaveAndLoad();
        CloseHints();

        Assert.True(Boot.Press("Shop"));
        Shows(HelperMessageType.OpenStore);
        Assert.True(Boot.Press("Close"));
        Assert.True(Boot.Press("CloseShop"));

        // Low health: its hint, closed, opens the bag, then the shop from it, on the food tab.
        Player.Health.CurrentValue = Player.Health.MaxValue * 0.2f;
        CloseHints();
        Assert.Equal(HelperMessageType.StatsLowHealth, shown.Last());
        Assert.True(Hud.IsMarketActive());
        Assert.True(Find<Toggle>("ShopFood").isOn);
        Assert.Equal("Relagzin", Object.FindObjectsOfType<ShopSlot>().Single().Name.text);
    }

    [Fact]
    public void EveryHintTheControllerCanShowHasItsMessageInEachLanguage()
    {
        Start();
        Assert.True(RunUntil(() => SingletonMonoBehaviour<HelperController>.HasInstance && Hints.EventListener != null, 900));
        foreach (var action in (List<AbstractHelperAction>)Hints.Get("_actions"))
        {
            var data = Hints.GetConfiguration(action.GetHelperMessageID());
            Assert.True(data != null, action.GetHelperMessageID() + " configured");
            foreach (var culture in new[] { "en-GB", "ru" })
                Assert.Contains("\n" + data.LocalizationKey + "=", File.ReadAllText(Path.Combine(Boot.Root, "Assets", "Resources", "Localization", culture + ".txt")));
        }
    }

    [Fact]
    public void TheFirstRunAsksForTheSensitivityThenTheSettingsAndKeepsTheHudAwayUntilTheyAreSet()
    {
        StartToMenu();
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

    // The tutorials of the broken axe and of the hungry pet, the bag's hint, the controls lifted above hints.

    static Transform LiftedUI => Hints.UIController.ParentForExternalUI;

    [Fact]
    public void ABrokenAxeBringsItsCraftingStepsInTurnTheCraftingButtonAndTheAxeSlotLiftedAboveThem()
    {
        StartRecordedGame();
        SaveAndLoad();
        CloseHints();

        // The stone axe in hand wears out (its hundred points) and breaks.
        Wield(GameItems.AllItems.MakeshiftStoneAxe);
        EquipSystem.Instance.DisDurability(100, GameItems.WeaponType.Melee);
        Shows(HelperMessageType.AxeBreak0);
        Assert.True(Boot.Press("Close"));

        // Open crafting: the HUD's button stands above the hint; its tap opens the tab, closes the hint and goes back.
        Shows(HelperMessageType.AxeBreak1);
        var crafting = Find<Button>("Crafting").transform;
        Assert.Same(LiftedUI, crafting.parent);
        Assert.True(Boot.Press("Crafting"));
        Assert.False(Hints.IsShowing);
        Assert.Same(Hud.panels[1].transform, crafting.parent);

        // Pick the stone axe: its slot stands above the hint; its tap picks it and closes the hint.
        Shows(HelperMessageType.AxeBreak2);
        CraftSlot slot = null;
        Assert.True(RunUntil(() => (slot = LiftedUI.GetComponentInChildren<CraftSlot>()) != null, 30));
        Assert.Equal((int)GameItems.AllItems.MakeshiftStoneAxe, slot.items[0].id);
        foreach (var handler in slot.GetComponents<IPointerClickHandler>()) handler.OnPointerClick(null);
        Assert.False(Hints.IsShowing);
        Assert.NotSame(LiftedUI, slot.transform.parent);

        Shows(HelperMessageType.AxeBreak3);
        Assert.True(Boot.Press("Close"));
        Seconds(1f);
        Assert.False(Hints.IsShowing);
        Assert.Equal(new[] { HelperMessageType.AxeBreak0, HelperMessageType.AxeBreak1, HelperMessageType.AxeBreak2, HelperMessageType.AxeBreak3 },
            shown.SkipWhile(m => m != HelperMessageType.AxeBreak0));
    }

    [Fact]
    public void TheFirstBagPressBringsItsHintAndAHungryPetTheFeedingSteps()
    {
        StartRecordedGame();
        TameABoar();
        SaveAndLoad();
        CloseHints();

        // The first press of the bag brings its hint; the bag closed, the stats' one.
        Assert.True(Boot.Press("Bag"));
        Shows(HelperMessageType.OpenInventory);
        Assert.True(Boot.Press("Close"));
        Assert.True(Boot.Press("CloseBag"));
        CloseHints();

        // The pet at 60 % hunger: its hint with the bag opened, the next step, then a food picked brings the last (tap Feed).
        Give(GameItems.AllItems.Banana, 1);
        Player.BeastHunger.CurrentValue = Player.BeastHunger.MaxValue * 0.6f;
        Shows(HelperMessageType.PetHungerLess70part0);
        Assert.True(Hud.InventroyTab.activeInHierarchy);
        Assert.True(Boot.Press("Close"));
        Shows(HelperMessageType.PetHungerLess70part1);
        Assert.True(Boot.Press("Close"));
        Seconds(1f);
        Assert.False(Hints.IsShowing);
        Hud.containerInventory.GetComponentsInChildren<InventorySlot>().First(s => s.items[0].id == (int)GameItems.AllItems.Banana)
            .GetComponent<Button>().onClick.Invoke();
        Shows(HelperMessageType.PetHungerLess70part2);
        Assert.True(Boot.Press("Close"));
        Assert.Equal(new[] { HelperMessageType.OpenInventory, HelperMessageType.RupertLookAtStats, HelperMessageType.PetHungerLess70part0,
            HelperMessageType.PetHungerLess70part1, HelperMessageType.PetHungerLess70part2 }, shown.SkipWhile(m => m != HelperMessageType.OpenInventory));
    }

    [Fact]
    public void TheTutorialsStickStandsAboveItsHintUntilItClosesThenTheTouchPad()
    {
        StartRecordedGame();
        Shows(HelperMessageType.TutorialPhase1, 300);
        var stick = Find<EventTrigger>("Joystick").transform;
        Assert.Same(LiftedUI, stick.parent);

        Touch("Joystick");
        Shows(HelperMessageType.TutorialPhase2);
        Assert.Same(Hud.panels[1].transform, stick.parent);
        Assert.Same(LiftedUI, Find<EventTrigger>("TouchPad").transform.parent);
    }
}
