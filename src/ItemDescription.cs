/*
 * Drives one popup panel that describes either an inventory item or one of four player stats, and
 * offers the actions that fit it. SetDescription and SetValuesDescription both start from ResetAll
 * and then reveal only the stat rows and buttons that apply. The item id, inventory slot and stat
 * name they receive are kept in fields, so the button handlers act on whatever was shown last.
 * Most handlers finish through DisableAndClear, which hides the panel and sets the stored id to 0.
 */
using System;
using DevToDev;
using GameEvents;
using GameItems;
using UnityEngine;
using UnityEngine.UI;

public class ItemDescription : MonoBehaviour
{
	/// <summary>
	/// Set by Awake; the Instance getter falls back to a scene search while it is still null.
	/// </summary>
	private static ItemDescription _instance;

	/// <summary>
	/// SetValuesDescription reads indexes 0 to 3 for Health, Calm, Thirst and Hunger, so this array
	/// needs at least four sprites.
	/// </summary>
	[SerializeField] private Sprite[] _statsImages;

	[SerializeField] private GameObject panel;

	[SerializeField] private Image item;

	[SerializeField] private Text name;

	[SerializeField] private Text description;

	[SerializeField] private Text _iconDescription;

	[SerializeField] private GameObject _eatButton;

	[SerializeField] private GameObject _placeButton;

	[SerializeField] private GameObject _equipButton;

	[SerializeField] private GameObject _refreshButton;

	[SerializeField] private GameObject _feedButton;

	[SerializeField] private GameObject _fastUsageButton;

	[SerializeField] private GameObject _deleteButton;

	/// <summary>
	/// Each stat row holds a bare localized label set by ResetAll, and SetDescription appends the
	/// value to it, so a row shows its label plus a value only after a reset.
	/// </summary>
	[SerializeField] private Text _waterScore;

	[SerializeField] private Text _healthScore;

	[SerializeField] private Text _eatScore;

	[SerializeField] private Text _durabilityScore;

	[SerializeField] private Text _damageScore;

	[SerializeField] private Text _rangeScore;

	[SerializeField] private Text _armorBonus;

	[SerializeField] private Text _healthBonus;

	[SerializeField] private Text _runspeedBonus;

	[SerializeField] private Text _madnessRegen;

	[SerializeField] private Text _refreshText;

	/// <summary>
	/// Id of the item shown last, which the action handlers pass on; DisableAndClear sets it back
	/// to 0.
	/// </summary>
	private int _activeID;

	private ItemData _tempData;

	/// <summary>
	/// Replaced only when SetDescription receives a non-null slot, so a null slot keeps the
	/// previous one for DeleteStack.
	/// </summary>
	private InventorySlot _chosenSlot;

	/// <summary>
	/// Stat name stored by SetValuesDescription; Refresh uses it to choose which stat to refill.
	/// </summary>
	private string _activeValue;

	/// <summary>
	/// Raised only by CloseDescription; handlers that close through DisableAndClear or DeleteStack
	/// do not raise it.
	/// </summary>
	public static event Action onDesctiprionClose;

	public static ItemDescription Instance
	{
		get
		{
			// The lazy lookup covers access that happens before Awake has run on the scene
			// instance.
			if (_instance == null)
			{
				_instance = UnityEngine.Object.FindObjectOfType<ItemDescription>();
			}
			return _instance;
		}
	}

	public void CloseDescription()
	{
		if (ItemDescription.onDesctiprionClose != null)
		{
			ItemDescription.onDesctiprionClose();
		}
		panel.SetActive(value: false);
	}

	/// <summary>
	/// Item data comes from BalanceManager by id. With craft set, only the picture, name and
	/// description are filled, and the method returns before any stat rows, buttons, delete button
	/// or setup event. Each entry of types reveals its own rows and buttons, so an item with
	/// several types shows all of them. isAvailable is passed to each button together with its
	/// action label and the BLOCKED label.
	/// </summary>
	public void SetDescription(ItemTypes[] types, int id, InventorySlot invSlot, bool craft = false, bool isAvailable = true)
	{
		_tempData = BalanceManager.GetItemData(id);
		string typeItem = _tempData._typeItem;
		_activeID = id;
		if ((bool)invSlot)
		{
			_chosenSlot = invSlot;
		}
		panel.SetActive(value: true);
		item.sprite = DB_Core.GetItemSprite(id);
		name.text = Localization.GetItemName(DB_Core.IdToName(id));
		description.text = Localization.GetDescriptionLane(typeItem);
		_iconDescription.text = string.Empty;
		// ResetAll has to run before the += appends below, or the new values would pile onto the
		// text left from the previous item.
		ResetAll();
		if (craft)
		{
			return;
		}
		for (int i = 0; i < types.Length; i++)
		{
			if (types[i] == ItemTypes.Weapon)
			{
				_damageScore.gameObject.SetActive(value: true);
				_rangeScore.gameObject.SetActive(value: true);
				_durabilityScore.gameObject.SetActive(value: true);
				_rangeScore.text += _tempData.attackRange;
				// For id 125, the durability shown is the TamingRod singleton's maximum rather
				// than the value in the item data.
				int num = ((id != 125) ? _tempData.durability : ((int)GALMEZA.Patterns.Singleton<TamingRod>.Instance.Durability.MaxValue));
				_durabilityScore.text += num;
				_damageScore.text += _tempData.damageScores;
				_equipButton.SetActive(value: true);
				// The SwappableButton component is added on first use when the object lacks one.
				SwappableButton swappableButton = _equipButton.GetComponent<SwappableButton>() ?? _equipButton.AddComponent<SwappableButton>();
				swappableButton.SwapAll(isAvailable, "EQUIP", "BLOCKED");
			}
			if (types[i] == ItemTypes.Armour)
			{
				_durabilityScore.gameObject.SetActive(value: true);
				_armorBonus.gameObject.SetActive(value: true);
				_healthBonus.gameObject.SetActive(value: true);
				_runspeedBonus.gameObject.SetActive(value: true);
				_durabilityScore.text += _tempData.durability;
				// Armor shows damage reduction after its label with a percent sign, so a value of
				// 15 appears as the label followed by "15 %".
				_armorBonus.text = _armorBonus.text + _tempData.damageReduce + " %";
				_healthBonus.text += _tempData.bonusHp;
				// Run speed is shown as a row of + or - signs from GetRunspeedBonus, not as a
				// number.
				_runspeedBonus.text += GetRunspeedBonus(_tempData.runSpeed);
				_equipButton.SetActive(value: true);
				SwappableButton swappableButton2 = _equipButton.GetComponent<SwappableButton>() ?? _equipButton.AddComponent<SwappableButton>();
				swappableButton2.SwapAll(isAvailable, "EQUIP", "BLOCKED");
			}
			if (types[i] == ItemTypes.Supply)
			{
				_equipButton.SetActive(value: true);
				SwappableButton swappableButton3 = _equipButton.GetComponent<SwappableButton>() ?? _equipButton.AddComponent<SwappableButton>();
				swappableButton3.SwapAll(isAvailable, "EQUIP", "BLOCKED");
			}
			if (types[i] == ItemTypes.Consumable)
			{
				_eatScore.gameObject.SetActive(value: true);
				_waterScore.gameObject.SetActive(value: true);
				_healthScore.gameObject.SetActive(value: true);
				_madnessRegen.gameObject.SetActive(value: true);
				_eatScore.text += _tempData.eatScores;
				_waterScore.text += _tempData.waterScores;
				_healthScore.text += _tempData.healthScores;
				_madnessRegen.text += _tempData.MadnessRegen;
				_eatButton.SetActive(value: true);
				SwappableButton swappableButton4 = _eatButton.GetComponent<SwappableButton>() ?? _eatButton.AddComponent<SwappableButton>();
				swappableButton4.SwapAll(isAvailable, "EAT", "BLOCKED");
				// The feed button is offered only while the player has a tamed beast, and never
				// for id 155.
				if (PlayerStats.instance.TamedBeast != null && id != 155)
				{
					_feedButton.SetActive(value: true);
					swappableButton4 = _feedButton.GetComponent<SwappableButton>() ?? _feedButton.AddComponent<SwappableButton>();
					swappableButton4.SwapAll(isAvailable, "FEED", "BLOCKED");
				}
			}
			if (types[i] == ItemTypes.Constructions)
			{
				_placeButton.SetActive(value: true);
				SwappableButton swappableButton5 = _placeButton.GetComponent<SwappableButton>() ?? _placeButton.AddComponent<SwappableButton>();
				swappableButton5.SwapAll(isAvailable, "PLACE", "BLOCKED");
			}
			if (types[i] == ItemTypes.ThrowAble)
			{
				_placeButton.SetActive(value: true);
				SwappableButton swappableButton6 = _placeButton.GetComponent<SwappableButton>() ?? _placeButton.AddComponent<SwappableButton>();
				swappableButton6.SwapAll(isAvailable, "PLACE", "BLOCKED");
			}
			// The quick slot button appears only when the item is not already in a fast slot; this
			// check repeats for every type entry.
			if (!GALMEZA.Patterns.Singleton<FSManager>.Instance.InFastSlots(id))
			{
				_fastUsageButton.SetActive(value: true);
				SwappableButton swappableButton7 = _fastUsageButton.GetComponent<SwappableButton>() ?? _fastUsageButton.AddComponent<SwappableButton>();
				swappableButton7.SwapAll(isAvailable, "QUICK SLOT", "BLOCKED");
			}
		}
		// Id 125 never gets a delete button.
		if (id != 125)
		{
			_deleteButton.SetActive(value: true);
		}
		EventManager.Instance.RaiseOnSetupItemDescription(id);
	}

	/// <summary>
	/// Reuses the panel for a player stat. A value that matches no case keeps the name, description
	/// and picture from before, but the panel is still shown with the refresh button.
	/// </summary>
	public void SetValuesDescription(string value)
	{
		ResetAll();
		_activeValue = value;
		_refreshButton.gameObject.SetActive(value: true);
		switch (value)
		{
		case "Health":
			name.text = Localization.GetTabName(value);
			description.text = Localization.GetDescriptionLane(value);
			item.sprite = _statsImages[0];
			_iconDescription.text = PlayerStats.instance.GetStatsShowing(value);
			break;
		case "Calm":
			name.text = Localization.GetTabName(value);
			description.text = Localization.GetDescriptionLane(value);
			item.sprite = _statsImages[1];
			_iconDescription.text = PlayerStats.instance.GetStatsShowing(value);
			break;
		case "Thirst":
			name.text = Localization.GetTabName(value);
			description.text = Localization.GetDescriptionLane(value);
			item.sprite = _statsImages[2];
			_iconDescription.text = PlayerStats.instance.GetStatsShowing(value);
			break;
		case "Hunger":
			name.text = Localization.GetTabName(value);
			description.text = Localization.GetDescriptionLane(value);
			item.sprite = _statsImages[3];
			_iconDescription.text = PlayerStats.instance.GetStatsShowing(value);
			break;
		}
		panel.SetActive(value: true);
	}

	/// <summary>
	/// Hides every button and stat row and restores each row's text to its bare localized label,
	/// which SetDescription then appends values to.
	/// </summary>
	private void ResetAll()
	{
		_eatButton.SetActive(value: false);
		_placeButton.SetActive(value: false);
		_equipButton.SetActive(value: false);
		_feedButton.SetActive(value: false);
		_fastUsageButton.SetActive(value: false);
		_refreshButton.gameObject.SetActive(value: false);
		_deleteButton.SetActive(value: false);
		_waterScore.text = Localization.GetDescriptionLane("WaterScore");
		_healthScore.text = Localization.GetDescriptionLane("HealthScore");
		_eatScore.text = Localization.GetDescriptionLane("EatScore");
		_durabilityScore.text = Localization.GetDescriptionLane("Durability");
		_damageScore.text = Localization.GetDescriptionLane("DamageScore");
		_rangeScore.text = Localization.GetDescriptionLane("RangeScore");
		_armorBonus.text = Localization.GetDescriptionLane("ArmorBonus");
		_healthBonus.text = Localization.GetDescriptionLane("HealthBonus");
		_runspeedBonus.text = Localization.GetDescriptionLane("RunspeedBonus");
		_madnessRegen.text = Localization.GetDescriptionLane("MadnessRegen");
		_waterScore.gameObject.SetActive(value: false);
		_healthScore.gameObject.SetActive(value: false);
		_eatScore.gameObject.SetActive(value: false);
		_durabilityScore.gameObject.SetActive(value: false);
		_damageScore.gameObject.SetActive(value: false);
		_rangeScore.gameObject.SetActive(value: false);
		_armorBonus.gameObject.SetActive(value: false);
		_healthBonus.gameObject.SetActive(value: false);
		_runspeedBonus.gameObject.SetActive(value: false);
		_madnessRegen.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Closes without raising onDesctiprionClose; _activeValue and _chosenSlot keep their values.
	/// </summary>
	public void DisableAndClear()
	{
		_activeID = 0;
		panel.SetActive(value: false);
	}

	/// <summary>
	/// Refilling a stat costs 100. The balance is checked before the confirmation dialog opens, but
	/// the charge is made only after the player confirms, and only after the stat has been set to
	/// its maximum and the analytics event has been sent. Calm maps to the Madness stat.
	/// </summary>
	public void Refresh()
	{
		if (!Wallet.CanBuy(100))
		{
			ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.NotEnoughtMoney, null, null);
			return;
		}
		ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.ShopSure, delegate
		{
			switch (_activeValue)
			{
			case "Health":
				PlayerStats.instance.Health.CurrentValue = PlayerStats.instance.Health.MaxValue;
				break;
			case "Calm":
				PlayerStats.instance.Madness.CurrentValue = PlayerStats.instance.Madness.MaxValue;
				break;
			case "Thirst":
				PlayerStats.instance.Water.CurrentValue = PlayerStats.instance.Water.MaxValue;
				break;
			case "Hunger":
				PlayerStats.instance.Eat.CurrentValue = PlayerStats.instance.Eat.MaxValue;
				break;
			}
			CustomEventParams customEventParams = new CustomEventParams();
			customEventParams.AddParam("stat", _activeValue);
			customEventParams.AddParam("level", PlayerStats.GetCurrentLevel());
			DevToDev.Analytics.CustomEvent("Refresh for coins", customEventParams);
			DisableAndClear();
			Wallet.Buy(100);
			ErrorDialog.Instance.SetActive(state: false);
		}, null);
	}

	/// <summary>
	/// Turns run speed into one sign per 0.1 units, truncated: 0.4 gives "++++", -0.2 gives "--",
	/// and 0 gives an empty string.
	/// </summary>
	public string GetRunspeedBonus(float runSpeed)
	{
		int num = (int)(Mathf.Abs(runSpeed) / 0.1f);
		string text = string.Empty;
		string text2 = ((!(runSpeed > 0f)) ? "-" : "+");
		for (int i = 0; i != num; i++)
		{
			text += text2;
		}
		return text;
	}

	public void Eat()
	{
		Debug.Log(_activeID);
		EventManager.Instance.OnEat(_activeID);
		DisableAndClear();
	}

	public void DeleteStack()
	{
		ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.DeleteStack, delegate
		{
			// Removes from the slot stored by the last SetDescription call that received a
			// non-null slot, not by _activeID.
			InventoryDB.inventoryDB.RemoveItemFromStack(_chosenSlot);
			panel.SetActive(value: false);
			ErrorDialog.Instance.SetActive(state: false);
		}, null);
	}

	public void Feeding()
	{
		Debug.Log(_activeID);
		EventManager.Instance.OnFeeding(_activeID);
		DisableAndClear();
	}

	public void Place()
	{
		// Sends the analytics event and raises the selection event, then hands the id to
		// PlacingItemSystem before the panel closes.
		MySingleton.Instance.googleAnalytics.SendEvent("System", "Place " + DB_Core.IdToName(_activeID), "Objects Use", 1);
		EventManager.Instance.RaiseOnItemSelectedToPlace(_activeID);
		PlacingItemSystem.Instance.Place(_activeID);
		DisableAndClear();
	}

	public void Equip()
	{
		MySingleton.Instance.googleAnalytics.SendEvent("System", "Equip " + DB_Core.IdToName(_activeID), "Objects Use", 1);
		EventManager.Instance.OnEquip(_activeID);
		DisableAndClear();
	}

	public void SetFastUsageSlot()
	{
		InventoryDB_Record record = InventoryDB.inventoryDB.GetRecord(_activeID);
		// Adds only the unlocked amount: a record with count 5 and LockCount 2 puts 3 into the
		// fast slot.
		EventManager.Instance.AddFastSlot(_activeID, record.count - record.LockCount);
		_fastUsageButton.SetActive(value: false);
		DisableAndClear();
	}

	private void Awake()
	{
		// Replaces any instance that the lazy getter found earlier.
		_instance = this;
	}
}
