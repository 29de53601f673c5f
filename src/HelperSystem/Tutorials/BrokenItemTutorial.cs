/*
 * Starts a broken-item tutorial. When an equipped item from the inspector list breaks and the
 * first message is not yet complete, it reports the first event. It then rebuilds the craft slots
 * with argument 0 and advances progress. Later steps use BaseTutorial's completion handling.
 */
using System.Collections.Generic;

using GameItems;

using UnityEngine;

namespace HelperSystem.Tutorials
{
	public class BrokenItemTutorial : BaseTutorial
	{
		[SerializeField]
		private List<AllItems> _trackedItems;

		private List<int> _fastTrackedItems;

		protected override void Awake()
		{
			base.Awake();
			// Converts the enum list to ints once, using each AllItems value as the item id, so
			// the break handler compares plain ints.
			_fastTrackedItems = new List<int>(_trackedItems.Count);
			for (int i = 0; i < _trackedItems.Count; i++)
			{
				_fastTrackedItems.Add((int)_trackedItems[i]);
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			GameEvents.EventManager.Instance.OnEquipedItemBreak += OnEquipedItemBreakHandler;
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			GameEvents.EventManager.Instance.OnEquipedItemBreak -= OnEquipedItemBreakHandler;
		}

		private void OnEquipedItemBreakHandler(int itemID)
		{
			if (_fastTrackedItems.Contains(itemID) && !SingletonMonoBehaviour<HelperController>.Instance.IsComplete(_messageTypes[0]))
			{
				SingletonMonoBehaviour<HelperController>.Instance.EventListener.ReportEvent(_eventTypes[0]);
				CraftManager.instance.CreatSlots(0);
				_progress++;
			}
		}
	}
}
