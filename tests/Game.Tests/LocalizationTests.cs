/*
 * Checks the language dropdown in the menu's settings. Index 1 switches the captions, the culture
 * code and item names to Russian at once. Untranslated items fall back to English, and unknown
 * keys to the key itself. The choice survives a relaunch, and index 0 brings back the English
 * captions.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LocalizationTests : GameTest
{
    [Fact]
    public void TheChosenLanguageIsUsedAndKeptWithEnglishForWhatItLacks()
    {
        Start();
        Assert.True(RunUntil(() => Boot.Press("Settings")));
        Frames(1);
        Assert.Equal("New game", Caption("NewGame"));
        GameObject.Find("Language").GetComponent<Dropdown>().value = 1;

        Assert.Equal("Новая игра", Caption("NewGame"));
        Assert.Equal("Продолжить", Caption("LoadGame"));
        Assert.Equal("ru", Localization.GetCultureCode());
        Assert.Equal("ru", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
        Assert.Equal("Древесина", Localization.GetItemName("Wood"));
        // Not translated: the English text; unknown: the key itself.
        Assert.Equal("Taming coconut", Localization.GetItemName("RupertCoconut"));
        Assert.Equal("ru", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
        Assert.Equal("NoSuchItem", Localization.GetItemName("NoSuchItem"));

        // A fresh Start relaunches, and the Russian item name read after it shows that the chosen
        // language was kept.
        Start();
        Frames(2);
        Assert.Equal("Древесина", Localization.GetItemName("Wood"));

        // English again turns the menu's captions back.
        Assert.True(RunUntil(() => Boot.Press("Settings")));
        Frames(1);
        Assert.Equal("Новая игра", Caption("NewGame"));
        GameObject.Find("Language").GetComponent<Dropdown>().value = 0;
        Assert.Equal("New game", Caption("NewGame"));
        Assert.Equal("Continue", Caption("LoadGame"));
    }

    /// <summary>
    /// Reads the first Text under the named object; a missing object gives a
    /// NullReferenceException.
    /// </summary>
    static string Caption(string button) => GameObject.Find(button).GetComponentInChildren<Text>().text;
}
