/*
 * Keeps the set of helper events the player has triggered, each stored at most once under its
 * enum's int value. The constructor subscribes handlers to static input, crafting, fishing and
 * stats events and to EventManager events. Each handler maps an item id, category or flag to a
 * HelperEventType and adds it. UpdateLoop, called repeatedly by its owner, polls player stats, the
 * tamed pet and thirst, adding events or clearing stat events. Tutorials read the set with
 * IsRecieved and change it with ReportEvent, RemoveEvent and Clean.
 */
using GameItems;
using HelperSystem.Data;
using GALMEZA.Patterns;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HelperSystem
{
	public class HelperEventListener
	{
		/// <summary>
		/// Compared with the int passed by onCraftSlotCreated; values without a case in
		/// OnCraftCategoryCreated, such as CATEGORY_ALL, add nothing.
		/// </summary>
		private const int CATEGORY_ALL = 0;
		private const int CATEGORY_ARMOR = 2;
		private const int CATEGORY_WEAPONS = 3;
		private const int CATEGORY_CONSUMABLES = 4;
		private const int CATEGORY_CONSTRUCTIONS = 5;

		private const string TAG_WATER = "Water";

		/// <summary>
		/// Last beast passed to OnTameBeast; CheckPet polls it, and OnTameBeastHandler compares
		/// against it to tell a loss from a tame.
		/// </summary>
		private AI.SmartAI _cachedTamedBeast;

		/// <summary>
		/// Private latches set by OnItemCrafted and OnItemAddedHandler and never reset in this
		/// class, not even by Clean; once set, the matching thirst hint is not added again.
		/// </summary>
		private bool _isBucketCrafted;
		private bool _isWaterRecieved;

		/// <summary>
		/// Used as a set: the key is the enum's int value and the stored value is the same enum.
		/// </summary>
		private Dictionary<int, HelperEventType> _recievedEvents = new Dictionary<int, HelperEventType>();

		/// <summary>
		/// Resolved from AllItems names through BalanceManager when the listener is constructed, so
		/// BalanceManager must be ready by then.
		/// </summary>
		private readonly int ID_BED = BalanceManager.NameToId(AllItems.Bed.ToString());
		private readonly int ID_WORK_TABLE = BalanceManager.NameToId(AllItems.WorkTable.ToString());
		private readonly int ID_COOKING_FIRE = BalanceManager.NameToId(AllItems.CookingFire.ToString());
		private readonly int ID_STONE_CUTTER = BalanceManager.NameToId(AllItems.StoneCutter.ToString());
		private readonly int ID_SMITHY = BalanceManager.NameToId(AllItems.Smithy.ToString());
		private readonly int ID_BOW0 = BalanceManager.NameToId(AllItems.MakeshiftWoodenBow.ToString());
		private readonly int ID_BOW1 = BalanceManager.NameToId(AllItems.MakeshiftBoneBow.ToString());
		private readonly int ID_FISHING_ROD = BalanceManager.NameToId(AllItems.CaneFishingRod.ToString());
		private readonly int ID_BUCKET = BalanceManager.NameToId(AllItems.Bucket.ToString());
		private readonly int ID_FRESH_WATER = BalanceManager.NameToId(AllItems.FreshWater.ToString());
		private readonly int ID_BAD_WATER = BalanceManager.NameToId(AllItems.BadWater.ToString());

		/// <summary>
		/// Literal item ids compared directly with the id passed to onItemSelectedToPlace.
		/// </summary>
		private readonly List<int> ID_WALLS = new List<int>{ 40, 85, 94 };
		private readonly List<int> ID_ROOFS = new List<int>{ 42, 75, 81, 122, 123 };
		/// <summary>
		/// Equipping any id in this list adds EquipMeleeWeapon.
		/// </summary>
		private readonly List<int> ID_MELEE_WEAPONS = new List<int>{
			BalanceManager.NameToId(AllItems.MakeshiftBoneAxe.ToString()),
			BalanceManager.NameToId(AllItems.MakeshiftBoneKnife.ToString()),
			BalanceManager.NameToId(AllItems.MakeshiftBoneMace.ToString()),
			BalanceManager.NameToId(AllItems.MakeshiftBoneMachete.ToString()),
			BalanceManager.NameToId(AllItems.MakeshiftBonePickaxe.ToString()),
			BalanceManager.NameToId(AllItems.MakeshiftBoneSpear.ToString()),
			BalanceManager.NameToId(AllItems.MakeshiftWoodenMace.ToString()),
			BalanceManager.NameToId(AllItems.MakeshiftStoneSpear.ToString()),
			BalanceManager.NameToId(AllItems.MakeshiftStoneAxe.ToString()),
			BalanceManager.NameToId(AllItems.MakeshiftStoneKnife.ToString()),
			BalanceManager.NameToId(AllItems.MakeshiftStoneMachete.ToString()),
			BalanceManager.NameToId(AllItems.MakeshiftStonePickaxe.ToString())
		};

		/// <summary>
		/// Lookup from collider to EnvironmentObject, used by DetectResources.
		/// </summary>
		private HelperDetectionData<EnvironmentObject> _resourceCache = new HelperDetectionData<EnvironmentObject>();

		/// <summary>
		/// Handlers are bound to this instance, so every constructed listener records events
		/// independently.
		/// </summary>
		public HelperEventListener()
		{
			UserControl.onSetCrouch += OnCrouchRecieved;
			UserControl.onSetRun += OnRunRecieved;
			GameEvents.EventManager.Instance.onMapOpened += OnMapOpened;
			GameEvents.EventManager.Instance.onItemPlaced += OnItemPlacedHandler;
			GameEvents.EventManager.Instance.onFastUsageOpened += OnFastUsageOpened;
			GameEvents.EventManager.Instance.onCraftSlotCreated += OnCraftCategoryCreated;
			GameEvents.EventManager.Instance.onItemSelectedToPlace += OnItemSelectedToPlaceHandler;
			GameEvents.EventManager.Instance.onCraftItemInfoSet += OnCraftItemInfoSetHandler;
			GameEvents.EventManager.Instance.onItemAdded += OnItemAddedHandler;
			PickupTrigger.OnIconAdded += PickupTrigger_OnIconAdded;
			GameEvents.EventManager.Instance.onEquip += OnEquipHandler;
			GameEvents.EventManager.Instance.OnTameBeast += OnTameBeastHandler;
			GameEvents.EventManager.Instance.OnSelectBrokenTameRod += OnSelectBrokenTameRodHandler;
			Fishing.FishingSystem.OnTutorialWaitTap += FishingWaitForTapHandler;
			Fishing.FishingSystem.OnTutorialCompleteTap += FishingSystem_OnTutorialCompleteTap;
			PlayerStats.onPlayerLevelUp += OnPlayerLevelUpHandler;
			CraftManager.itemCrafted += OnItemCrafted;
		}

		/// <summary>
		/// Public path for tutorials to push an event; duplicates are ignored like internal
		/// additions.
		/// </summary>
		public void ReportEvent(HelperEventType eventType)
		{
			AddEvent(eventType);
		}

		private void AddEvent(HelperEventType recievedEvent)
		{
			// The guard matters because Dictionary.Add throws on a duplicate key; a repeated
			// report is silently dropped.
			if (IsRecieved(recievedEvent) == false)
			{
				_recievedEvents.Add((int)recievedEvent, recievedEvent);
			}
		}

		public bool IsRecieved(HelperEventType eventType)
		{
			return _recievedEvents.ContainsKey((int)eventType);
		}

		public void RemoveEvent(HelperEventType eventType)
		{
			// Removing an event that is not present does nothing.
			_recievedEvents.Remove((int)eventType);
		}

		public void Clean()
		{
			// Clears only the event set; the bucket and water latches and the cached beast stay as
			// they are.
			_recievedEvents.Clear();
		}

		private bool PlayerHasItem(int id)
		{
			bool result = false;
			DataService service = InventoryDB.inventoryDB;
			InventoryDB_Record record = service.GetRecord(id);
			// A missing record and a count of 0 both count as not owned.
			result = record != null && record.count > 0;
			return result;
		}

		/// <summary>
		/// Safe to call every frame because AddEvent skips events already recorded.
		/// </summary>
		public void UpdateLoop()
		{
			CheckStats();
			CheckPet();
			CheckThirst();
		}

		private void CheckStats()
		{
			if (PlayerStats.instance != null)
			{
				CheckStat(PlayerStats.instance.IsCriticalFood(), HelperEventType.StatsCriticalFood, HelperEventType.StatsLowFood);
				CheckStat(PlayerStats.instance.IsCriticalHealth(), HelperEventType.StatsCriticalHealth, HelperEventType.StatsLowHealth);
				CheckStat(PlayerStats.instance.IsCriticalMadness(), HelperEventType.StatsCriticalMadness, HelperEventType.StatsLowMadness);
				CheckStat(PlayerStats.instance.IsCriticalWater(), HelperEventType.StatsCriticalWater, HelperEventType.StatsLowWater);
			}
		}

		/// <summary>
		/// Low adds only the low event and Critical adds only the critical event, and neither
		/// removes the other. Dropping from Low to Critical therefore leaves both recorded. Only
		/// Allright clears both, and any other state changes nothing.
		/// </summary>
		private void CheckStat(PlayerStats.StatsState currentState, HelperEventType criticalStateEvent, HelperEventType lowStateEvent)
		{
			switch (currentState)
			{
				case PlayerStats.StatsState.Low:
					AddEvent(lowStateEvent);
					break;
				case PlayerStats.StatsState.Critical:
					AddEvent(criticalStateEvent);
					break;
				case PlayerStats.StatsState.Allright:
					RemoveEvent(criticalStateEvent);
					RemoveEvent(lowStateEvent);
					break;
				default:
					break;
			}
		}

		private void CheckPet()
		{
			if (PlayerStats.instance == null)
			{
				return;
			}
			if (_cachedTamedBeast == null)
			{
				return;
			}
			float healthPercent = _cachedTamedBeast.Health.Percents;
			// Percents is treated as a fraction: at 0.4 only PetHealthLess50 is added, and at 0
			// both health events are added.
			if (healthPercent < .5f)
			{
				AddEvent(HelperEventType.PetHealthLess50);
			}
			if (healthPercent <= 0f)
			{
				AddEvent(HelperEventType.PetHealthLess0);
			}
			// Hunger events are added only while the pet has health above 0. At hunger 0, both
			// hunger events are added because 0 passes both the 0.5 and the 0 test.
			if (PlayerStats.instance.BeastHunger.Percents <= .5f && healthPercent > 0)
			{
				AddEvent(HelperEventType.PetHungerLess50);
			}
			if (PlayerStats.instance.BeastHunger.Percents <= 0f && healthPercent > 0)
			{
				AddEvent(HelperEventType.PetHungerLess100);
			}
		}

		private void CheckThirst()
		{
			if (PlayerStats.instance == null)
			{
				return;
			}
			// At water 0.4, with no bucket crafted and none in the inventory, ThirstCreateBucket
			// is added.
			if (_isBucketCrafted == false && PlayerStats.instance.Water.Percents <= .5f && PlayerHasItem(ID_BUCKET) == false)
			{
				AddEvent(HelperEventType.ThirstCreateBucket);
			}
			// Water stricter threshold of 0.3, and only if no fresh or bad water is owned and none
			// has ever been added.
			if (_isWaterRecieved == false && PlayerStats.instance.Water.Percents <= .3f && PlayerHasItem(ID_BAD_WATER) == false && PlayerHasItem(ID_FRESH_WATER) == false)
			{
				AddEvent(HelperEventType.ThirstPickWater);
			}
		}

		private void OnCrouchRecieved(bool obj)
		{
			// The bool is ignored, so turning crouch off also counts.
			AddEvent(HelperEventType.Crouch);
		}

		private void OnRunRecieved(bool obj)
		{
			AddEvent(HelperEventType.Run);
		}

		private void OnMapOpened(bool isOpened)
		{
			// Closing the map also records MapOpened, since isOpened is ignored here, unlike in
			// OnFastUsageOpened.
			AddEvent(HelperEventType.MapOpened);
		}

		private void OnItemPlacedHandler(int id)
		{
			// The first matching id wins; ids not listed add nothing.
			if (id == ID_BED)
			{
				AddEvent(HelperEventType.BedPlaced);
			}
			else if (id == ID_COOKING_FIRE)
			{
				AddEvent(HelperEventType.WorkbenchEatPlaced);
			}
			else if (id == ID_SMITHY)
			{
				AddEvent(HelperEventType.WorkbenchSmithyPlaced);
			}
			else if (id == ID_STONE_CUTTER)
			{
				AddEvent(HelperEventType.WorkbenchStonePlaced);
			}
			else if (id == ID_WORK_TABLE)
			{
				AddEvent(HelperEventType.WorkbenchWoodPlaced);
			}
		}

		private void OnFastUsageOpened(bool isOpened)
		{
			if (isOpened)
			{
				AddEvent(HelperEventType.FastUsageOpened);
			}
		}

		private void OnCraftCategoryCreated(int categoryType)
		{
			switch (categoryType)
			{
				case CATEGORY_CONSTRUCTIONS:
					AddEvent(HelperEventType.InventoryOpenConstructions);
					break;
				case CATEGORY_ARMOR:
					AddEvent(HelperEventType.InventoryOpenArmor);
					break;
				case CATEGORY_CONSUMABLES:
					AddEvent(HelperEventType.InventoryOpenEat);
					break;
				case CATEGORY_WEAPONS:
					AddEvent(HelperEventType.InventoryOpenWeapons);
					break;
			}
		}

		private void OnItemSelectedToPlaceHandler(int itemID)
		{
			// These are separate checks, so an id in both lists would add both events.
			if (ID_WALLS.Contains(itemID))
			{
				AddEvent(HelperEventType.WallPicked);
			}
			if (ID_ROOFS.Contains(itemID))
			{
				AddEvent(HelperEventType.RoofPicked);
			}
		}

		private void OnEquipHandler(int id)
		{
			// Separate checks: an id matching more than one group adds every matching event.
			if (id == ID_BOW0 || id == ID_BOW1)
			{
				AddEvent(HelperEventType.EqupBow);
			}
			if (id == ID_FISHING_ROD)
			{
				AddEvent(HelperEventType.EquipFishingRod);
			}
			if (id == ID_BUCKET)
			{
				AddEvent(HelperEventType.EquipBucket);
			}
			if (ID_MELEE_WEAPONS.Contains(id))
			{
				AddEvent(HelperEventType.EquipMeleeWeapon);
			}
		}

		private void PickupTrigger_OnIconAdded()
		{
			AddEvent(HelperEventType.DetectResource);
		}

		private void FishingWaitForTapHandler()
		{
			// Taps are recorded only while the fishing tutorial is active.
			if (Singleton<Fishing.FishingSystem>.Instance.IsFishTutorualActive)
			{
				AddEvent(HelperEventType.FishingTap);
			}
		}

		private void FishingSystem_OnTutorialCompleteTap()
		{
			if (Singleton<Fishing.FishingSystem>.Instance.IsFishTutorualActive)
			{
				AddEvent(HelperEventType.FishingSwipe);
			}
		}

		private void OnCraftItemInfoSetHandler(int itemID)
		{
			// Every selected item adds CraftItemSelected; the bed also adds BedPicked.
			if (itemID == ID_BED)
			{
				AddEvent(HelperEventType.BedPicked);
			}
			AddEvent(HelperEventType.CraftItemSelected);
		}

		private void OnPlayerLevelUpHandler()
		{
			AddEvent(HelperEventType.PlayerLevelUp);
		}

		private void OnTameBeastHandler(AI.SmartAI beast)
		{
			// A null beast after a non-null one means the pet was lost. Any other call, including
			// null with nothing cached or a second tame, records PetFirstTame, which is stored
			// only once.
			if (beast == null && _cachedTamedBeast != null)
			{
				AddEvent(HelperEventType.PetLost);
			}
			else
			{
				AddEvent(HelperEventType.PetFirstTame);
			}
			// Updating the cache makes CheckPet poll the new beast, or stop when it is null.
			_cachedTamedBeast = beast;
		}

		private void OnSelectBrokenTameRodHandler()
		{
			AddEvent(HelperEventType.SelectBrokenTameRod);
		}

		private void OnItemCrafted(int id)
		{
			if (id == ID_BUCKET)
			{
				_isBucketCrafted = true;
			}
		}

		private void OnItemAddedHandler(int id, int count)
		{
			// Either kind of water sets the same latch.
			if (id == ID_FRESH_WATER)
			{
				_isWaterRecieved = true;
			}
			if (id == ID_BAD_WATER)
			{
				_isWaterRecieved = true;
			}
		}

		private bool DetectResources(Collider col)
		{
			// Returns true only on the first detection of a rock or tree collider; after that, no
			// lookup is done.
			if (IsRecieved(HelperEventType.DetectResource))
			{
				return false;
			}
			EnvironmentObject env = _resourceCache.GetResource(col);
			if (env == null)
			{
				return false;
			}
			if (env.objectType == DamageType.Rock || env.objectType == DamageType.Tree)
			{
				AddEvent(HelperEventType.DetectResource);
				return true;
			}
			return false;
		}
	}
}
