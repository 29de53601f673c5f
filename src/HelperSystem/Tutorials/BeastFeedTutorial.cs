/*
 * Runs a tutorial for feeding the tamed beast. Update reports PetHungerLess70part0 whenever a
 * tamed beast exists and is at or below 70% hunger or has no health. Message completions advance
 * progress, clicking the inventory button and reporting the middle events. The last event is
 * reported when a listed consumable's description is shown after the first event was received.
 */
using System.Collections.Generic;

using AI;

using GameItems;

using UnityEngine;
using UnityEngine.UI;

namespace HelperSystem.Tutorials
{
	public class BeastFeedTutorial : BaseTutorial
	{
		private const float HUNGER_PERCENT = 0.7f;

		[SerializeField]
		private Button _inventoryButton;

		/// <summary>
		/// Literal item ids accepted as food, compared with the id whose description is shown.
		/// </summary>
		private List<int> _validItems = new List<int>{ 9, 35, 36, 64, 175, 178, 174, 8, 176, 198, 65, 177 };

		protected override void OnEnable()
		{
			base.OnEnable();
			GameEvents.EventManager.Instance.OnSetupItemDescription += OnSetupItemDescriptionHandler;
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			GameEvents.EventManager.Instance.OnSetupItemDescription -= OnSetupItemDescriptionHandler;
		}

		protected override void OnCompleteConditionHandler(HelperMessageType msg)
		{
			if (_messageTypes.Contains(msg))
			{
				_progress++;
				// Progress is incremented before the check, so event 0 and the last event are
				// never reported here. With 4 events, completions 1 and 2 click inventory and
				// report events 1 and 2, completion 3 does nothing, and completion 4 disables.
				if (_progress < _eventTypes.Count - 1)
				{
					_inventoryButton.onClick.Invoke();
					SingletonMonoBehaviour<HelperController>.Instance.EventListener.ReportEvent(_eventTypes[_progress]);
				}
				if (_progress >= _eventTypes.Count)
				{
					enabled = false;
					return;
				}
			}
		}

		private void Update()
		{
			if (PlayerStats.instance == null)
			{
				return;
			}
			if (PlayerStats.instance.TamedBeast == null)
			{
				return;
			}
			// Skips only when hunger is above 70% and the beast is alive, so a dead beast triggers
			// the report even when not hungry. The listener drops the per-frame repeats.
			if (PlayerStats.instance.BeastHunger.Percents > HUNGER_PERCENT && PlayerStats.instance.TamedBeast.Health.CurrentValue > 0)
			{
				return;
			}
			SingletonMonoBehaviour<HelperController>.Instance.EventListener.ReportEvent(HelperEventType.PetHungerLess70part0);
		}

		private void OnSetupItemDescriptionHandler(int itemID)
		{
			// Item descriptions count only after the first event of the chain has been received.
			if (SingletonMonoBehaviour<HelperController>.Instance.EventListener.IsRecieved(_eventTypes[0]) == false)
			{
				return;
			}
			ItemData data = BalanceManager.GetItemData(itemID);
			// Reports once for each Consumable entry in the item's types; the listener ignores the
			// repeats.
			foreach (ItemTypes itemType in data.itemType)
			{
				if (itemType == ItemTypes.Consumable && _validItems.Contains(itemID))
				{
					SingletonMonoBehaviour<HelperController>.Instance.EventListener.ReportEvent(_eventTypes[_eventTypes.Count - 1]);
				}
			}
		}
	}
}
