// The main menu: new game (customization, then the comics), saved slots, settings, rating, rate-us,
// gold and the daily bonus check. (The services that live for the whole run are in the first scene.)
using System.Collections.Generic;
using GALMEZA.Services.DailyBonus;
using UnityEngine;
using UnityEngine.UI;
using static Inspector;

public static partial class SceneSetups
{
    /// <summary>The saved-game slots the menu lists (SaveController keeps slots 0 to 3; 0 is the autosave).</summary>
    public const int SaveSlots = 4;

    /// <summary>The store page the menu's "more games" and rate buttons open (RateUsUIView's page).</summary>
    public const string StoreUrl = "https://play.google.com/store/apps/details?id=com.example.puzzle";

    /// <summary>The store listing the "more games" button opens.</summary>
    public const string MoreGamesUrl = "https://play.google.com/store/apps";

    /// <summary>The scene of the new-game comics; the menu's Play button sends the loader there.</summary>
    public const string ComicsScene = "Comics";

    [Scene("MainMenu")]
    static void MainMenuScene()
    {
        Add<DailyBonusSceneController>("DailyBonusSceneController");

        var loader = Add<LevelLoader>("LevelLoader");
        var sound = Add<AudioSource>("MenuMusic");
        sound.gameObject.AddComponent<MainMenuSoundSettings>().Set("audioSource", sound);

        var canvas = Add<Canvas>("MenuCanvas");

        // Main panel.
        var main = Go("MainPanel", canvas);
        var customization = Go("Customization", canvas);
        var loadPanel = Go("LoadPanel", canvas);
        var settings = Go("SettingsPanel", canvas);
        var rateUs = Go("RateUsPanel", canvas);
        var tutorial = Btn("TutorialButton", main.transform).gameObject;
        var moreGames = Add<MoreGames>("MoreGames", canvas).Set("tutorialButton", tutorial).Set("rateUsPanel", rateUs);
        var pci = canvas.gameObject.AddComponent<PlayerCustomizationInterface>();
        var newGame = Btn("NewGame", main.transform, () => pci.SetActiveCustomInterface(true));
        var loadGame = Btn("LoadGame", main.transform, () => { loadPanel.SetActive(true); main.SetActive(false); });
        // The captions Localization.SetLocale relabels (allTexts): each shows the English text of a "Menu." key.
        var captions = new[] { Label("Text", newGame), Label("Text", loadGame) };
        captions[0].text = "New game";
        captions[1].text = "Continue";
        Btn("Settings", main.transform, () => settings.SetActive(true));
        Btn("Rating", main.transform, () => loader.LoadLevelAdditive("Rating"));
        Btn("MoreGames", main.transform, () => moreGames.OpenURL(MoreGamesUrl));
        Btn("Exit", main.transform, moreGames.ExitButton);
        var gold = Label("Gold", main.transform);
        gold.gameObject.AddComponent<MainMenuGold>().Set("_goldText", gold);

        // New game: gender and tattoo colour, then the comics.
        var man = Go("Man", customization.transform);
        var woman = Go("Woman", customization.transform);
        var gender = Add<Toggle>("Gender", customization.transform);
        gender.isOn = true;
        gender.onValueChanged.AddListener(pci.ChangeGender);
        var picker = Add<DiscreteColorPicker>("TattooColor", customization.transform);
        var colors = new List<Image>();
        foreach (var c in new[] { new Color(0.09f, 0.8431f, 0.6039f), Color.red, Color.blue, Color.black })
        {
            var swatch = Add<Image>("Color" + colors.Count, picker.transform);
            swatch.color = c;
            colors.Add(swatch);
        }
        var changeColors = new DiscreteColorPicker.ColorEvent();
        changeColors.AddListener(pci.ChangeTattooColor);
        picker.Set("_defaultColor", colors[0]).Set("_colors", colors).Set("_color", colors[0].color)
            .Set("_slider", Add<Slider>("ColorSlider", picker.transform)).Set("_changeColors", changeColors);
        // Play: the new game is set up (slot 0, gender, tattoo), then the comics are shown before the game.
        Btn("Play", customization.transform, () => { pci.NewGame(); loader.LoadLevelUnstatic(ComicsScene); });
        Btn("Back", customization.transform, () => pci.SetActiveCustomInterface(false));

        // Saved games.
        for (int i = 0; i < SaveSlots; i++)
        {
            var button = Btn("Slot" + i, loadPanel.transform);
            var date = Label("Date", button.transform);
            var name = Label("Name", button.transform);
            var slot = button.gameObject.AddComponent<LoadSlot>().Set("saveID", i).Set("dataText", date).Set("_slotDataText", name);
            button.onClick.AddListener(slot.Loading);
            Btn("Delete" + i, button.transform, slot.Delete);
        }
        Btn("LoadBack", loadPanel.transform, () => { loadPanel.SetActive(false); main.SetActive(true); });

        // Settings: language, sound, low quality, creative mode (premium), hints.
        var language = Add<Dropdown>("Language", settings.transform);
        foreach (var code in new[] { "en-GB", "ru" }) language.options.Add(new Dropdown.OptionData(code));
        language.Set("captionImage", Add<Image>("Flag", language.transform));
        var localization = settings.AddComponent<Localization>().Set("dd", language).Set("allTexts", captions)
            .Set("en", new Font("English")).Set("ru", new Font("Russian"));
        language.onValueChanged.AddListener(_ => localization.SetLocale(language));
        var soundToggle = Add<Toggle>("Sound", settings.transform);
        soundToggle.isOn = true;
        soundToggle.onValueChanged.AddListener(on => MainMenuSoundSettings.Instance.SetSound(on));
        var low = Add<Toggle>("LowQuality", settings.transform);
        low.onValueChanged.AddListener(loader.SetLow);
        var creative = Add<Toggle>("Creative", settings.transform);
        var premium = settings.AddComponent<PremiumController>().Set("_creativeToggle", creative);
        creative.onValueChanged.AddListener(premium.SetCreativeMode);
        var hints = Add<Toggle>("Hints", settings.transform);
        hints.isOn = true;
        var hintsSwap = hints.gameObject.AddComponent<ToggleSpriteSwap>().Set("tergetGraphic", hints.gameObject.AddComponent<Image>())
            .Set("_toggle", hints).Set("_listenToggle", true);
        var hintsToggle = hints.gameObject.AddComponent<GameUI.Helper.HelperToggle>().Set("_toggle", hints).Set("_toggleSwap", hintsSwap);
        hints.onValueChanged.AddListener(_ => hintsToggle.OnToggleClick());
        Btn("SettingsClose", settings.transform, () => settings.SetActive(false));

        // Rate-us prompt (MoreGames shows it on the second launch).
        Btn("RateYes", rateUs.transform, () => { moreGames.SetInt(); moreGames.OpenURL(StoreUrl); rateUs.SetActive(false); });
        Btn("RateNo", rateUs.transform, () => { moreGames.SetInt(); rateUs.SetActive(false); });
        Btn("RateLater", rateUs.transform, () => rateUs.SetActive(false));

        var status = Label("GoogleStatus", canvas);
        var tokenLoader = Add<TokenLoader>("TokenLoader").Set("mStatusText", status);
        Btn("SignIn", main.transform, tokenLoader.AuthenticateClick);
        Btn("SignOut", main.transform, tokenLoader.SignOutClick);

        pci.Set("_settings", settings.transform).Set("_colorPicker", picker).Set("_premiumController", premium)
            .Set("_mainMenu", main.transform).Set("_playerCustomization", customization.transform)
            .Set("_man", man.transform).Set("_woman", woman.transform).Set("_tattooColor", colors[0].color);

        customization.SetActive(false);
        loadPanel.SetActive(false);
        settings.SetActive(false);
        rateUs.SetActive(false);

        // Last, so its first-launch check finds the rate-us panel listening.
        Add<MySingleton>("Singleton");
    }
}
