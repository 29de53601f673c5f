/*
 * Drives the game scene through taming, feeding, saving and summoning pets, then asserts the
 * resulting state on the creature, the player, events, wallet and the pets panel. Each test starts
 * a new game and then acts through the same entry points the game's UI uses. Tamed pets come from
 * feeding a wild boar. Bought pets are summoned from panel slots or placed through MinionPlacing.
 */
using System.Linq;
using AI;
using GameEvents;
using GameItems;
using Survival.Minions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Taming a pet (SmartAI.GetTame) and the pets panel (MinionsManager, CreepSlot, MinionPlacing).</summary>
public class PetTests : GameSceneTest
{
    /// <summary>Opens the pets panel (it reads the owned pets from the cloud save): one slot a pet; gives the pet's.</summary>
    static CreepSlot OpenPets(Creeps pet)
    {
        // Opening the panel builds the slots. Only active slots are counted, so inactive slot
        // objects in the scene are ignored.
        Find<Button>("Pets").onClick.Invoke();
        var slots = Object.FindObjectsOfType<CreepSlot>().Where(s => s.gameObject.activeInHierarchy).ToArray();
        // The panel holds one slot per Creeps name, so adding an enum member changes the expected
        // count.
        Assert.Equal(System.Enum.GetNames(typeof(Creeps)).Length, slots.Length);
        // A slot is matched to its pet when its saveKey equals the enum name.
        return slots.Single(s => s.saveKey == pet.ToString());
    }

    [Fact]
    public void ABoarFedToTheFullBarIsTamedAndFollowsThePlayer()
    {
        StartNewGame();
        var boar = FirstBoar();
        var nest = boar.spawnSpot;
        StandBy(boar, 3f);

        // The first call only starts taming. The boar waits in TameIdle and is recorded as the
        // player's TamingBeast, not yet as the TamedBeast.
        boar.GetTame(60);
        Assert.True(boar.IsTaming);
        Assert.True(boar.CheckState(SmartAI.States.TameIdle));
        Assert.Same(boar, Player.TamingBeast);
        Assert.Null(Player.TamedBeast);
        // The second feed of 60 completes the taming and turns the boar into the pet.
        boar.GetTame(60);

        Assert.True(boar.InLove);
        Assert.Same(Player.transform, boar.leader);
        Assert.Same(boar, Player.TamedBeast);
        // Once tamed, the boar no longer counts toward its nest's AI list.
        Assert.DoesNotContain(boar, nest.Ai);
        Assert.True(boar.DinoCollar.gameObject.activeSelf);
        // A new pet starts with its hunger bar full.
        Assert.Equal(Player.BeastHunger.MaxValue, Player.BeastHunger.CurrentValue);
        Assert.Equal("1", Events.GetEventValue("Tame"));

        Player.transform.position += new Vector3(0f, 0f, 20f);
        // The player is moved 20 units away, and the pet has to close to within 4 units before the
        // wait limit runs out.
        Assert.True(RunUntil(() => Vector3.Distance(boar.transform.position, Player.transform.position) < 4f, 600), "the pet catches up");
    }

    [Fact]
    public void AHitWhileTamingDrainsTheBarAndAnEmptyBarEndsTheTaming()
    {
        StartNewGame();
        var boar = FirstBoar();
        boar.GetTame(30);

        // The damage drains the taming bar first: a 30 bar hit for 20 drops to 10, and health is
        // untouched.
        boar.GetDamage(20, DamageType.Animal, Player.transform);
        Assert.Equal(10f, boar.tamingBar);
        Assert.Equal(boar.Health.MaxValue, boar.Health.CurrentValue);
        // Of this 25 damage, 10 empties the bar and the remaining 15 reaches health. The taming
        // then ends.
        boar.GetDamage(25, DamageType.Animal, Player.transform);

        Assert.False(boar.IsTaming);
        Assert.Equal(0f, boar.tamingBar);
        Assert.Equal(boar.Health.MaxValue - 15f, boar.Health.CurrentValue);
        Assert.False(boar.CheckState(SmartAI.States.TameIdle));
    }

    [Fact]
    public void AHungryPetIsFedFromTheBagByTheAutoFeederAndCanBeDismissed()
    {
        StartNewGame();
        var boar = TameABoar();
        Give(AllItems.AutoFeed, 1);
        Give(AllItems.RoastedMeat, 2);
        Player.BeastHunger.CurrentValue = Player.BeastHunger.MaxValue * 0.2f;
        float hunger = Player.BeastHunger.CurrentValue;

        // This gives the auto feeder time to eat from the bag. Of the two roasted meats, one is
        // used.
        Seconds(5.5f);
        Assert.True(Player.BeastHunger.CurrentValue > hunger);
        Assert.Equal("8", Events.GetEventValue("Feed"));
        Assert.Equal(1, Count(AllItems.RoastedMeat));

        // Dismissing puts the pet into the Die state, clears the player's pet and empties the
        // hunger bar.
        EventManager.Instance.OnDismissPet();
        Assert.True(boar.CheckState(SmartAI.States.Die));
        Assert.Null(Player.TamedBeast);
        Assert.Equal(0f, Player.BeastHunger.CurrentValue);
    }

    [Fact]
    public void ThePetIsRestoredWithTheGame()
    {
        StartNewGame();
        TameABoar();
        Player.BeastHunger.CurrentValue = 700f;

        SaveAndLoad();

        var pet = Player.TamedBeast;
        Assert.NotNull(pet);
        Assert.Equal("Boar", pet.name);
        Assert.True(pet.InLove);
        Assert.Same(Player.transform, pet.leader);
        Assert.True(pet.DinoCollar.gameObject.activeSelf);
        // Hunger may drop slightly across the save and reload, so 680 to 700 is accepted.
        Assert.InRange(Player.BeastHunger.CurrentValue, 680f, 700f);

        // To the far shore and back: island_1000 streamed in again brings no second pet; its new nest reads its group.
        Player.transform.position = new Vector3(540f, SceneSetups.GroundHeight, 50f);
        Assert.True(RunUntil(() => !SceneManager.GetSceneByName("island_1000").isLoaded, 120));
        Player.transform.position = new Vector3(50f, SceneSetups.GroundHeight, 50f);
        Assert.True(RunUntil(() => SceneManager.GetSceneByName("island_1000").isLoaded, 120));
        Assert.Same(pet, Player.TamedBeast);
        // Exactly one creature follows the player, so the reload did not spawn a duplicate pet.
        Assert.Single(Object.FindObjectsOfType<SmartAI>(), a => a.leader == Player.transform);
        Assert.True(Object.FindObjectOfType<SmartAIGroup>().SpawnCount > 0);
    }

    [Fact]
    public void APetBoughtForGoldStaysOwnedAndIsSummonedWithACooldown()
    {
        StartNewGame();
        var raptor = OpenPets(Creeps.Raptor);
        Assert.True(raptor.buyThisPanel.activeSelf);
        Assert.Equal("300", raptor.costText.text);

        // 299 gold is one short of the 300 cost. The purchase fails with a money error and leaves
        // the gold and the buy panel unchanged.
        Wallet.AddCurrency(Wallet.GOLD_PREFS_NAME, 299);
        raptor.buyThisPanel.GetComponent<Button>().onClick.Invoke();
        Assert.Contains("money", Find<Text>("ErrorText").text);
        Assert.False(Boot.Press("Action"));
        Assert.Equal(299, Wallet.Gold);
        Assert.True(OpenPets(Creeps.Raptor).buyThisPanel.activeSelf);

        // This makes exactly 300. The buy click then needs the Action press to go through, and the
        // gold ends at 0.
        Wallet.AddCurrency(Wallet.GOLD_PREFS_NAME, 1);
        OpenPets(Creeps.Raptor).buyThisPanel.GetComponent<Button>().onClick.Invoke();
        Assert.True(Boot.Press("Action"));
        Assert.Equal(0, Wallet.Gold);
        raptor = OpenPets(Creeps.Raptor);
        Assert.False(raptor.buyThisPanel.activeSelf);

        raptor.GetComponent<Button>().onClick.Invoke();
        var pet = Object.FindObjectsOfType<SmartAI>().Single(a => a.name == "Raptor");
        Assert.True(RunUntil(() => pet.leader == Player.transform, 60), "placed behind the player");
        Assert.InRange(Vector3.Distance(pet.transform.position, Player.transform.position), 0f, 6f);
        // A nearly full fill amount shows the summon cooldown has started.
        Assert.True(raptor.filledPlace.fillAmount > 0.99f);

        // A second summon, from the panel opened again, waits out the cooldown: the pet is not brought to the player again.
        Player.transform.position += new Vector3(0f, 0f, 30f);
        OpenPets(Creeps.Raptor).GetComponent<Button>().onClick.Invoke();
        Frames(2);
        // The player moved 30 units, so the pet staying 20 to 40 away shows it was not brought
        // back.
        Assert.InRange(Vector3.Distance(pet.transform.position, Player.transform.position), 20f, 40f);
    }

    [Fact]
    public void ASummonedPetGoesForTheAnimalByThePlayer()
    {
        StartNewGame();
        var boar = FirstBoar();
        StandBy(boar, 8f);
        // The prefab array is indexed by the Creeps value.
        var raptor = ((GameObject[])MinionsManager.Instance.Get("minionsPrefabs"))[(int)Creeps.Raptor];

        MinionPlacing.Instance.TurnOn(raptor);

        Assert.True(RunUntil(() => Object.FindObjectsOfType<SmartAI>().Any(a => a.name == "Raptor" && a.TargetObject == boar), 150));
    }
}
