/*
 * Shows the basic message, then after a short real-time delay moves the highlight background and
 * gesture marker onto an inventory slot that holds an equippable item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using HelperSystem.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace HelperSystem.Actions
{
    public class ActionPlayerHasItemToEquip : ActionBasic
    {
        private InventorySlot _inventorySlot;

        public ActionPlayerHasItemToEquip(Action<HelperMessageType> callback, HelperMessageType messageType) : base(callback, messageType)
        {
        }

        public override void Execute()
        {
            base.Execute();
            SingletonMonoBehaviour<HelperController>.Instance.StartCoroutine(SetupCoroutine());
        }

        private IEnumerator SetupCoroutine()
        {
            // WaitForSecondsRealtime keeps counting even when Time.timeScale is zero, so the slot
            // search runs a tenth of a second after the message is shown.
            yield return new WaitForSecondsRealtime(0.1f);
            SetupHighlight();
        }

        private void SetupHighlight()
        {
            GameUI.Helper.HelperUIController uiController = SingletonMonoBehaviour<HelperController>.Instance.UIController;
            List<int> itemsID = HelperUtils.GetCanEquipItemsID();
            InventorySlot[] slots = GameObject.FindObjectsOfType<InventorySlot>();
            for (int i = 0; i < slots.Length; i++)
            {
                _inventorySlot = slots[i];
                // The loop stops at the first slot whose first item is equippable and whose y
                // position is at least 100. If no slot qualifies, the loop runs out and
                // _inventorySlot keeps the last slot checked, which is then highlighted.
                if (_inventorySlot.items != null && _inventorySlot.items[0] != null && itemsID.Contains(_inventorySlot.items[0].id))
                {
                    if (_inventorySlot.transform.position.y >= 100)
                    {
                        break;
                    }
                }
            }

            // Both markers are placed at the chosen slot's world position.
            uiController.HighlightBG.position = _inventorySlot.transform.position;
            uiController.GestureRoot.position = _inventorySlot.transform.position;
        }
    }
}
