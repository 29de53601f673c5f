// GameScene's cooking and pets: the pot of a built cooking fire with the cooking panel, and the pets panel
// that buys a pet and summons it (the pets' prefabs are animals, Resources/NewAnimals, built as island_1000's).
using System.Linq;
using FenlaZa;
using GameItems;
using Survival.Minions;
using UnityEngine;
using UnityEngine.UI;
using static Inspector;

public static partial class SceneSetups
{
    /// <summary>GameScene's part (called from its setup once the HUD stands): the cooking pot and panel, the pets panel.</summary>
    static void CookingAndPets(InterfaceController ui)
    {
        var canvas = ui.gameCanvas.transform;
        var hud = ui.panels[1].transform;

        // The pot that hangs over a built cooking fire: its trigger makes it the nearest pot while the player stands by.
        var fire = Prefab("Items/" + AllItems.CookingFire);
        if (fire.GetComponentInChildren<CookingPot>() == null)
        {
            var pot = Add<SphereCollider>("CookingPot", fire.transform);
            pot.isTrigger = true;
            pot.radius = 3f;
            pot.transform.localPosition = new Vector3(0f, 0.5f, 0f);
            pot.gameObject.AddComponent<CookingPot>().Set("warmPerSecond", 1f);
        }

        // The cooking panel: the dishes that have a recipe, the one picked, the pot's warmth and the cook button.
        Object.FindObjectOfType<InventoryDB>().prefabSlotCook = SlotPrefab<CookingSlot>("CookingSlot");
        var cookingPanel = Go("CookingPanel", canvas);
        var cooking = cookingPanel.AddComponent<CookingSystem>();
        cooking.Set("slotsRoot", Go("CookingSlots", cooking).transform).Set("itemName", Label("Name", cooking))
            .Set("icon", Add<Image>("Icon", cooking)).Set("warmText", Label("Warm", cooking));
        Btn("Cook", cooking, cooking.Cook);
        Btn("Cooking", hud, cooking.CreateSlots);

        // The pets panel: one slot a pet (bought for gold, then summoned with a cooldown), and the dismiss button.
        Add<MinionPlacing>("MinionPlacing").friendlyArrow = GameObject.CreatePrefab("FriendlyArrow");
        var petsPanel = Go("PetsPanel", canvas);
        var minions = petsPanel.AddComponent<MinionsManager>();
        var slot = GameObject.CreatePrefab("CreepSlot");
        slot.AddComponent<Image>();
        slot.AddComponent<Button>();
        var creepSlot = slot.AddComponent<CreepSlot>().Set("icon", Add<Image>("Icon", slot.transform));
        creepSlot.filledPlace = Add<Image>("Cooldown", slot.transform);
        creepSlot.costText = Label("Cost", slot.transform);
        creepSlot.buyThisPanel = Go("Buy", slot.transform);
        creepSlot.buyThisPanel.AddComponent<Image>();
        creepSlot.buyThisPanel.AddComponent<Button>();
        creepSlot.buyThisPanel.AddComponent<PersistentCall>().Set(creepSlot, "BuyThis");
        slot.AddComponent<PersistentCall>().Set(creepSlot, "SetActive");
        minions.Set("minionSlotPrefab", slot).Set("slotsRoot", Go("PetSlots", petsPanel.transform).transform)
            .Set("minionsPrefabs", System.Enum.GetNames(typeof(Creeps)).Select(Pet).ToArray());
        Btn("Pets", hud, minions.UpdateSlots);
        Btn("DismissPet", petsPanel.transform, minions.DismissCurrentPetEvent);
    }

    /// <summary>A pet's prefab: an animal with the boar's balance rows (the data holds none for the pets).</summary>
    static GameObject Pet(string name)
    {
        var prefab = AnimalPrefab(name, 1);
        prefab.GetComponent<AI.SmartAI>().SourceName = "Boar";
        return prefab;
    }
}
