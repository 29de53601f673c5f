/*
 * Guides the player to one tracked craftable item. It shows the basic message, finds the craft
 * slot showing that item, moves the slot to the front of its parent, highlights it, and registers
 * it with the HelperUIBinder. These steps run in a coroutine on the HelperController, so the waits
 * use real time and Execute returns at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameItems;
using GameUI.Helper;
using UnityEngine;
using UnityEngine.Events;

namespace HelperSystem.Actions
{
    public class ActionSelectCraftItem : ActionBasic
    {
        private AllItems _trackedItem;
        private CraftSlot _craftSlot;

        public ActionSelectCraftItem(Action<HelperMessageType> callback, AllItems item, HelperMessageType messageType, bool activateOptionalBlock) : base(callback, messageType, activateOptionalBlock)
        {
            _trackedItem = item;
        }

        public override void Execute()
        {
            base.Execute();
            SingletonMonoBehaviour<HelperController>.Instance.StartCoroutine(SetupCoroutine());
        }

        private IEnumerator SetupCoroutine()
        {
            // The first real-time wait comes before the slot search. The second separates
            // reordering the slot from reading its position for the highlight.
            yield return new WaitForSecondsRealtime(0.1f);
            SetupCraftSlot();
            yield return new WaitForSecondsRealtime(0.1f);
            SetupHighlight();
        }

        private void SetupCraftSlot()
        {
            GameUI.Helper.HelperUIController uiController = SingletonMonoBehaviour<HelperController>.Instance.UIController;
            CraftSlot[] slots = GameObject.FindObjectsOfType<CraftSlot>();
            for (int i = 0; i < slots.Length; i++)
            {
                _craftSlot = slots[i];
                // The tracked enum value's name is turned into an item id through
                // BalanceManager.NameToId. If no slot matches, _craftSlot ends as the last slot
                // checked and is highlighted without being reordered.
                if (_craftSlot.items != null && _craftSlot.items[0] != null && _craftSlot.items[0].id == BalanceManager.NameToId(_trackedItem.ToString()))
                {
                    // Index 0 makes the slot the first child of its parent.
                    _craftSlot.transform.SetSiblingIndex(0);
                    break;
                }
            }
        }

        private void SetupHighlight()
        {
            GameUI.Helper.HelperUIController uiController = SingletonMonoBehaviour<HelperController>.Instance.UIController;
            uiController.HighlightBG.position = _craftSlot.transform.position;
            uiController.GestureRoot.position = _craftSlot.transform.position;
            SetupBinderData();
        }

        private void SetupBinderData()
        {
            HelperUIBinder binder = GameObject.FindObjectOfType<HelperUIBinder>();
            // Without a binder in the scene, the highlight stays in place but no binder data is
            // registered.
            if (binder == null)
            {
                return;
            }
            BinderData data = new BinderData();
            data.CanCloseHelperWindow = true;
            data.MessageType = GetHelperMessageID();
            data.Objects = new List<GameObject>();
            data.Objects.Add(_craftSlot.gameObject);
            binder.AddData(data);
            binder.ActivateData(data);
        }
    }
}
