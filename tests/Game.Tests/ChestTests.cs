/*
 * Tests chests built from the bag. BuildAndOpenChest places a CaneChest and OpenChest stands the
 * player 1 m along -x from it, presses Use and waits for isOpen. Move clicks a slot, sets the
 * count slider and presses Accept. Slots are found under ChestController's chest-side and bag-side
 * roots, read through Get by field name, so they are looked up fresh after every change.
 */
using System.Linq;
using GameItems;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Chests.</summary>
public class ChestTests : GameSceneTest
{
    /// <summary>
    /// Looked up on each use, so it also finds the chest panel after a load.
    /// </summary>
    static ChestController Chest => Object.FindObjectOfType<ChestController>();
    static ChestSlot[] InChest => ((Transform)Chest.Get("_chestRoot")).GetComponentsInChildren<ChestSlot>();
    static ChestSlot[] InBag => ((Transform)Chest.Get("_invRoot")).GetComponentsInChildren<ChestSlot>();

    /// <summary>Builds a chest from the bag and opens it with the Use button, standing beside it.</summary>
    DB_Chest BuildAndOpenChest()
    {
        Give(AllItems.CaneChest, 1);
        var chest = StartPlacing(AllItems.CaneChest).GetComponent<DB_Chest>();
        Find<Button>("AcceptPlace").onClick.Invoke();
        return OpenChest(chest);
    }

    /// <summary>Opens the chest with the Use button, standing beside it.</summary>
    static DB_Chest OpenChest(DB_Chest chest)
    {
        Player.transform.position = chest.transform.position - new Vector3(1f, 0f, 0f);
        Frames(2);
        Hud._playerControls.use.GetComponent<Button>().onClick.Invoke();
        // Opening may take several frames, so it is polled within RunUntil's limit of 60.
        Assert.True(RunUntil(() => chest.isOpen, 60), "chest opened");
        return chest;
    }

    static void Move(ChestSlot slot, int count)
    {
        slot.GetComponent<Button>().onClick.Invoke();
        var slider = (Slider)Chest.Get("_countSlider");
        // The slider only shows after a slot click that can move something; the full-chest test
        // relies on this.
        Assert.True(slider.gameObject.activeSelf);
        // The slider's value is the number of items that Accept moves.
        slider.value = count;
        Find<Button>("Accept").onClick.Invoke();
    }

    [Fact]
    public void ItemsMoveFromTheBagIntoAnOpenChestAndBack()
    {
        StartNewGame();
        Give(AllItems.Wood, 15);
        var chest = BuildAndOpenChest();
        Assert.True(Hud.panels[8].activeSelf);

        // Worked through: 15 wood, 10 moved, leaves 5 in the bag and one chest entry of 10; moving
        // 4 back gives 9 and 6.
        Move(InBag.First(s => s.items[0].id == (int)AllItems.Wood), 10);

        Assert.Equal(5, Count(AllItems.Wood));
        Assert.Equal(10, chest.itemsListChest.Single().count);
        Assert.Equal(new[] { 10 }, InChest.Where(s => !s.isEmpty).Select(s => s.items[0].count));

        Move(InChest.First(s => s.items[0].id == (int)AllItems.Wood), 4);

        Assert.Equal(9, Count(AllItems.Wood));
        Assert.Equal(6, chest.itemsListChest.Single().count);
    }

    [Fact]
    public void AChestKeepsItsItemsThroughASaveMadeBeforeItIsOpenedAgain()
    {
        StartNewGame();
        Give(AllItems.Wood, 15);
        BuildAndOpenChest();
        Move(InBag.First(s => s.items[0].id == (int)AllItems.Wood), 10);
        // The second save below runs before the loaded chest is ever opened, so the items must
        // survive a save of an unopened chest.
        SaveAndLoad();

        // Saved again before the loaded chest is opened.
        SaveAndLoad();

        var chest = OpenChest(Object.FindObjectOfType<DB_Chest>());
        Assert.Equal(10, chest.itemsListChest.Single().count);
    }

    [Fact]
    public void AFullChestTakesNothingNew()
    {
        StartNewGame();
        Give(AllItems.Stone, 20 * 10);
        Give(AllItems.Wood, 3);
        var chest = BuildAndOpenChest();
        // Each pass moves one whole 20-stone slot, so the chest ends with as many entries as its
        // capacity; 200 stones give at most 10 such slots.
        for (int i = 0; i < chest.capacity; i++)
            Move(InBag.First(s => s.items[0].id == (int)AllItems.Stone && s.items[0].count == 20), 20);
        Assert.Equal(chest.capacity, chest.itemsListChest.Count);

        // Clicking more wood on the full chest leaves the slider hidden, shows the Chest is Full
        // tip and keeps all 3 wood in the bag.
        InBag.First(s => s.items[0].id == (int)AllItems.Wood).GetComponent<Button>().onClick.Invoke();

        Assert.False(((Slider)Chest.Get("_countSlider")).gameObject.activeSelf);
        Assert.Equal(Localization.GetTip("Chest is Full"), Find<Text>("TipText").text);
        Assert.Equal(3, Count(AllItems.Wood));
    }
}
