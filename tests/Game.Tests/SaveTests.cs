using System.IO;
using System.Linq;
using GameEvents;
using GameItems;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Saving (the autosave, at the period the settings give; the game menu to a slot) and loading a slot back.</summary>
public class SaveTests : GameSceneTest
{
    [Fact]
    public void TheAutosaveWritesTheGameAndItsSlotLoadsItBack()
    {
        StartNewGame();
        Give(AllItems.Wood, 7);
        Give(AllItems.Bed, 1);
        var bed = StartPlacing(AllItems.Bed);
        var placed = bed.transform.position;
        Find<Button>("AcceptPlace").onClick.Invoke();
        // A foundation beside it starts a grid of its own (matrix.xml), and two more beside it make an L with one cell empty.
        Give(AllItems.WoodenFoundation, 3);
        Stand(Player.transform.position + new Vector3(6f, 0f, 0f), 90f);
        var foundation = StartPlacing(AllItems.WoodenFoundation);
        Find<Button>("AcceptPlace").onClick.Invoke();
        foreach (var side in new[] { Vector2.right, Vector2.up })
        {
            AimAtBuildPoint(foundation, side);
            Find<Button>("AcceptPlace").onClick.Invoke();
        }
        Assert.Equal(3, GridPieces());
        Give(AllItems.MakeshiftStoneAxe, 1);
        EventManager.Instance.OnEquip((int)AllItems.MakeshiftStoneAxe);
        Player.Eat.CurrentValue = 900;
        Find<EnvironmentItemSource>("Tree_01").GetDamage(100, DamageType.Tree, Player.transform);
        int wood = Count(AllItems.Wood);
        int experience = PlayerStats.experience;

        // Settings: an autosave every 2 seconds (the game saves a second after its toast).
        EventManager.Instance.ChangeAutosavePeriod(2);
        Assert.True(RunUntil(() => File.Exists(Path.Combine(Data, "Location0")), 150));
        Assert.True(File.Exists(Path.Combine(Data, SaveController.KEYS_FILE_NAME + "0")));
        Assert.True(File.Exists(Path.Combine(Data, InventoryDB.INVENTORY_DB_KEY + "0")));
        EventManager.Instance.ChangeAutosavePeriod(0);
        // What was built still stands after the save.
        Assert.True(bed.activeInHierarchy);
        Assert.Contains(bed, SaveController.instance.objects);

        // The game menu saves to slot 2 (its screenshot shown when the menu opens again) and exits to the main menu.
        Assert.True(Boot.Press("Menu") && Boot.Press("Save2"));
        Assert.True(File.Exists(Path.Combine(Data, InventoryDB.INVENTORY_DB_KEY + "2")) && File.Exists(Path.Combine(Data, "Location2")));
        Assert.True(Boot.Press("CloseMenu") && Boot.Press("Menu"));
        Assert.Equal(Screen.width, Find<SaveSlot>("Save2").GetComponent<Image>().sprite.texture.width);
        Assert.True(Boot.Press("ExitToMainMenu") && RunUntil(() => Boot.Press("LoadGame")));
        Assert.NotEmpty(Find<LoadSlot>("Slot2").Get("dataText").Get("text").ToString());
        LoadSlot(2);

        // The sensitivity was asked once: the loaded game is back on the HUD (its settings confirmed), cameras on.
        Assert.Null(GameObject.Find("SensitivityPanel"));
        Assert.True(Hud.panels[1].activeSelf);
        Assert.True(SettingsController.Instance.FPCamera.enabled);
        Assert.False(MySingleton.isNewGame);
        Assert.Equal(wood, Count(AllItems.Wood));
        // The grid's pieces come back as they were saved, giving no experience for their placing again.
        Assert.Equal(3, GridPieces());
        Assert.Equal(experience, PlayerStats.experience);
        // The felled tree is still down (the environment state of island_1000).
        Assert.False(Find<EnvironmentItemSource>("Tree_01").GetComponent<ReCombine>().treeTopGO.activeSelf);
        Assert.Equal(0, Count(AllItems.Bed));
        var piece = SaveController.instance.objects.Single();
        Assert.Equal(AllItems.Bed.ToString(), piece.name);
        Assert.Equal(placed, piece.transform.position);
        Assert.Equal((int)AllItems.MakeshiftStoneAxe, EquipSystem.Instance.equipedItems[EquipReference.Weapon]);
        Assert.Equal(WeaponType.Melee, PlayerAttack.instance.WeaponType);
        Assert.InRange(Player.Eat.CurrentValue, 890, 900);
    }

    /// <summary>The pieces of the one grid (its empty cells left out).</summary>
    static int GridPieces() => Assert.Single(MatrixManager.instance.matrixList).placeItemMatrix.SelectMany(row => row).Count(p => p != null);
}
