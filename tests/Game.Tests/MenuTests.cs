/*
 * Tests the main menu's flows. A new game carries the chosen gender and tattoo color and goes to
 * the comics scene. A slot written through SaveController is listed and loads the game through the
 * loading scene. Deleting a slot needs a confirmation. The rating panel shows on a later launch
 * until it is answered. Buttons that appear only after a scene loads are pressed through RunUntil.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    static bool Loaded(string scene) { return SceneManager.GetSceneByName(scene).isLoaded; }

    /// <summary>
    /// Throws a NullReferenceException when no object has that name, which fails the test.
    /// </summary>
    static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

    /// <summary>Starts at the first scene and waits until the menu's button is on screen, then clicks it.</summary>
    void OpenMenu(string button)
    {
        Start();
        Assert.True(RunUntil(() => Boot.Press(button)));
    }

    static void SaveSlot(int slot)
    {
        // A slot holding only a SaveTime key is enough for the load menu to list it; the value
        // comes back as the slot's text.
        SaveController.WriteKey(new Dictionary<string, float> { { "SaveTime", 20240102f } }, slot);
    }

    [Fact]
    public void ANewGameKeepsTheLookChosenAndGoesToTheComics()
    {
        OpenMenu("NewGame");
        Find<Toggle>("Gender").isOn = false;
        // Slider value 2 becomes the tattoo color (0, 0, 1) checked after Play.
        Find<Slider>("ColorSlider").value = 2;
        Assert.False(GameObject.Find("Woman") == null);
        Assert.True(Boot.Press("Play"));

        Assert.False(PlayerCustomizationInterface._isManNewGame);
        Assert.Equal(new Vector3(0f, 0f, 1f), PlayerCustomizationInterface._tattooColorNewGame);
        Assert.Equal(0, MySingleton.saveID);
        Assert.True(RunUntil(() => Loaded(SceneSetups.ComicsScene)));
        Assert.False(Loaded("MainMenu"));
    }

    [Fact]
    public void ASavedSlotIsListedAndLoadsTheGame()
    {
        Start();
        SaveSlot(2);
        Assert.True(RunUntil(() => Boot.Press("LoadGame")));
        // Only slot 2 was written, so slot 0 has no entry.
        Assert.Null(GameObject.Find("Slot0"));
        Assert.Equal("20240102", Find<LoadSlot>("Slot2").Get("dataText").Get("text"));

        Assert.True(Boot.Press("Slot2"));
        Assert.Equal(2, MySingleton.saveID);
        Assert.False(MySingleton.isNewGame);
        Assert.Equal("GameScene", LevelLoader.LevelToLoad);
        Frames(1);
        Assert.True(Loaded("loadingScene"));
    }

    [Fact]
    public void DeletingASlotAsksFirst()
    {
        Start();
        SaveSlot(1);
        Assert.True(RunUntil(() => Boot.Press("LoadGame")));
        Assert.True(Boot.Press("Delete1"));
        // The dialog comes in its own scene; "no" keeps the save.
        Assert.True(RunUntil(() => Boot.Press("ErrorClose")));
        Assert.True(SaveController.IsSaveExist(1));

        // The second Delete1 is confirmed, which removes the save and its entry.
        Assert.True(Boot.Press("Delete1"));
        Assert.True(RunUntil(() => Boot.Press("ErrorAction")));
        Assert.False(SaveController.IsSaveExist(1));
        Assert.Null(GameObject.Find("Slot1"));
    }

    [Fact]
    public void TheSecondLaunchAsksForARatingUntilAnswered()
    {
        // The first launch shows no rating panel. The second launch has it, and RateYes stores 1
        // in ShowRateUs, so the third launch has no panel.
        OpenMenu("NewGame");
        Assert.Null(GameObject.Find("RateUsPanel"));

        OpenMenu("Settings");
        Assert.True(Boot.Press("RateYes"));
        Assert.Equal(1, PlayerPrefs.GetInt("ShowRateUs"));
        Assert.Null(GameObject.Find("RateUsPanel"));

        OpenMenu("Settings");
        Assert.Null(GameObject.Find("RateUsPanel"));
    }
}
