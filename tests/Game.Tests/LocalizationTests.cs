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
        GameObject.Find("Language").GetComponent<Dropdown>().value = 1;

        Assert.Equal("ru", Localization.GetCultureCode());
        Assert.Equal("ru", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
        Assert.Equal("Древесина", Localization.GetItemName("Wood"));
        // Not translated: the English text; unknown: the key itself.
        Assert.Equal("Taming coconut", Localization.GetItemName("RupertCoconut"));
        Assert.Equal("ru", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
        Assert.Equal("NoSuchItem", Localization.GetItemName("NoSuchItem"));

        Start();
        Frames(2);
        Assert.Equal("Древесина", Localization.GetItemName("Wood"));
    }
}
