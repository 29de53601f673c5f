/*
 * Checks equipping through the bag's item panel, the equipment tab and EventManager's equip calls,
 * with the effects on the player's attack, stats, character doll, bag counts and the equipped
 * weapon's durability. Tests either press UI buttons as a player would or call OnEquip, OnUnequip
 * and DisDurability directly, then read EquipSystem's slots and InventoryDB's records.
 */
using GameEvents;
using GameItems;
using Xunit;

/// <summary>Equipment and durability.</summary>
public class EquipmentTests : GameSceneTest
{
    static EquipSystem Equip => EquipSystem.Instance;

    [Fact]
    public void AnAxeEquippedFromTheBagIsHeldAndGoesBackWhenTakenOff()
    {
        StartNewGame();
        Give(AllItems.MakeshiftStoneAxe, 1);

        OpenSlot(AllItems.MakeshiftStoneAxe);
        Button(ItemDescription.Instance, "_equipButton").onClick.Invoke();

        // Equipping moves the axe from the bag into the weapon slot, sets a melee tree-cutting
        // attack with 20 extra damage, hangs the item's model under the player and records an
        // EquipItem event carrying the item's id.
        Assert.Equal((int)AllItems.MakeshiftStoneAxe, Equip.equipedItems[EquipReference.Weapon]);
        Assert.Equal(0, Count(AllItems.MakeshiftStoneAxe));
        Assert.Equal(WeaponType.Melee, PlayerAttack.instance.WeaponType);
        Assert.Equal(DamageType.Tree, PlayerAttack.instance.damageType);
        Assert.Equal(20, PlayerAttack.instance.addDamage);
        Assert.Equal((int)AllItems.MakeshiftStoneAxe, Equip.db_item.items[0].id);
        Assert.True(Equip.db_item.transform.IsChildOf(Player.transform));
        Assert.True(Events.IsEventExist("EquipItem" + (int)AllItems.MakeshiftStoneAxe));

        // Taken off in the equipment tab: a click on its slot.
        Assert.True(Boot.Press("CloseBag"));
        Assert.True(Boot.Press("Equipment"));
        // Each press must find its button; the slot press takes the weapon off and returns it to
        // the bag.
        Assert.True(Boot.Press("EquipSlot" + EquipReference.Weapon));

        Assert.False(Equip.equipedItems.ContainsKey(EquipReference.Weapon));
        Assert.Equal(1, Count(AllItems.MakeshiftStoneAxe));
        Assert.Equal(WeaponType.Null, PlayerAttack.instance.WeaponType);
    }

    [Fact]
    public void AWomansDollWearsTheHatOnItsHeadUntilItIsTakenOff()
    {
        // The menu's gender toggle turned: a woman's game.
        StartNewGame("Gender");
        Give(AllItems.LeatherHat, 1);
        OpenSlot(AllItems.LeatherHat);
        Button(ItemDescription.Instance, "_equipButton").onClick.Invoke();
        Assert.True(Boot.Press("CloseBag"));
        Assert.True(Boot.Press("Equipment"));

        var doll = Find<GALMEZA.CharacterDoll.CharacterDoll>("WomanDoll");
        // Only the woman's doll is built for this game.
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<GALMEZA.CharacterDoll.CharacterDoll>(), d => d.name == "ManDoll");
        var head = doll.GetWearImage(EquipReference.Head);
        Assert.True(head.enabled);
        Assert.Equal("LeatherHat", head.sprite.name);

        // Pressing the head slot takes the hat off, hides the doll's head image and puts the hat
        // back in the bag.
        Assert.True(Boot.Press("EquipSlot" + EquipReference.Head));

        Assert.False(head.enabled);
        Assert.Equal(1, Count(AllItems.LeatherHat));
    }

    [Fact]
    public void ArmourAddsItsBonusesAndTakesThemOff()
    {
        StartNewGame();
        Give(AllItems.LeatherSuit, 1);

        EventManager.Instance.OnEquip((int)AllItems.LeatherSuit);

        // The suit adds 10 to maximum health and 0.1 to damage reduction; unequipping it removes
        // both.
        Assert.Equal(110, Player.Health.MaxValue);
        Assert.Equal(0.1f, Player.DamageReduce.CurrentValue, 3);

        EventManager.Instance.OnUnequip(BalanceManager.GetItemData((int)AllItems.LeatherSuit));

        Assert.Equal(100, Player.Health.MaxValue);
        Assert.Equal(0f, Player.DamageReduce.CurrentValue, 3);
        Assert.Equal(1, Count(AllItems.LeatherSuit));
    }

    [Fact]
    public void AWeaponTakenOffWearsNoMore()
    {
        StartNewGame();
        Give(AllItems.MakeshiftStoneAxe, 1);
        EventManager.Instance.OnEquip((int)AllItems.MakeshiftStoneAxe);
        EventManager.Instance.OnUnequip(BalanceManager.GetItemData((int)AllItems.MakeshiftStoneAxe));
        int broken = 0;
        // The handler stores the broken item's id, so 0 means no break was raised.
        EventManager.Instance.OnEquipedItemBreak += id => broken = id;

        // Blows with bare hands leave the axe in the bag as it was.
        Equip.DisDurability(100, WeaponType.Null);

        Assert.Equal(0, broken);
        Assert.Equal(100, InventoryDB.inventoryDB.GetRecord((int)AllItems.MakeshiftStoneAxe).durability);
        Assert.Equal(1, Count(AllItems.MakeshiftStoneAxe));
    }

    [Fact]
    public void AWeaponWearsDownAndBreaks()
    {
        StartNewGame();
        Give(AllItems.MakeshiftStoneAxe, 1);
        EventManager.Instance.OnEquip((int)AllItems.MakeshiftStoneAxe);
        int broken = 0;
        EventManager.Instance.OnEquipedItemBreak += id => broken = id;

        // Durability falls by the amount given, 100 − 60 = 40, and the new value is held both on
        // EquipSystem and in the item's bag record.
        Equip.DisDurability(60, WeaponType.Melee);

        Assert.Equal(40, Equip.equipedItemDurability);
        Assert.Equal(40, InventoryDB.inventoryDB.GetRecord((int)AllItems.MakeshiftStoneAxe).durability);

        // The next 40 brings it to 0 and breaks it: the event reports the axe, the weapon slot and
        // attack type are cleared, and the item leaves the bag.
        Equip.DisDurability(40, WeaponType.Melee);

        Assert.Equal((int)AllItems.MakeshiftStoneAxe, broken);
        Assert.False(Equip.equipedItems.ContainsKey(EquipReference.Weapon));
        Assert.Equal(WeaponType.Null, PlayerAttack.instance.WeaponType);
        Assert.Equal(0, Count(AllItems.MakeshiftStoneAxe));
    }
}
