/*
 * A single popup menu for inventory items. SetActive attaches the canvas under the clicked item,
 * shows the buttons its types allow and remembers its id; clicking the same item again closes the
 * menu. Each handler raises the matching EventManager event with that id, or calls
 * PlacingItemSystem, then detaches and hides the menu. Choosing an item also fires the static
 * onChooseItem event.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using GameEvents;
using GameItems;
using GALMEZA.Patterns;

namespace GameItems
{
    public class ContextMenu : MonoBehaviour
    {
        static ContextMenu _instance;

        [SerializeField] GameObject _eatButton;
        [SerializeField] GameObject _placeButton;
        [SerializeField] GameObject _equipButton;
        [SerializeField] GameObject _throwButton;
        [SerializeField] GameObject _feedButton;
        [SerializeField] GameObject _fastUsageButton;
        Canvas _canvas;

        /// <summary>
        /// Id the menu is open for; 0 after DisableAndClear. SetActive compares against it to
        /// toggle the menu.
        /// </summary>
        int activeID;

        public static event GALMEZA.Patterns.IntHandler onChooseItem;

        public static ContextMenu Instance
        {
            // If Awake has not run yet, falls back to a scene search, whose result is not stored.
            get { return _instance ?? FindObjectOfType<ContextMenu>(); }
        }

        protected Canvas canvas
        {
            get
            {
                if (_canvas == null)
                    _canvas = GetComponent<Canvas>();
                return _canvas;
            }
        }

        void Awake()
        {
            _instance = this;
        }

        void OnChooseItem(int id)
        {
            if (onChooseItem != null)
                onChooseItem(id);
        }

        public void SetActive(Transform trans, ItemTypes[] types, int id)
        {
            // A second click on the same item closes the menu instead of reopening it.
            if (id == activeID)
            {
                DisableAndClear();
                return;
            }
            OnChooseItem(id);
            Debug.Log("ContextMenu SetActive " + id);
            activeID = id;

			transform.SetParent(trans);
			// Sits 100 local units above the item, with its scale relative to the new parent reset
			// to 1.
			transform.localPosition = Vector3.zero + Vector3.up * 100;
            transform.localScale = Vector3.one;
            canvas.enabled = true;
            // All buttons except throw are hidden first and then re-enabled per type below; a
            // button enabled by any type stays shown.
            _eatButton.SetActive(false);
            _placeButton.SetActive(false);
            _equipButton.SetActive(false);
            _feedButton.SetActive(false);
            _fastUsageButton.SetActive(false);

            foreach (var type in types)
            {
                if (Interface_Equip.Instance.ItemsCanEquipped.Contains(type))
                {
                    _equipButton.SetActive(true);
                }
                if (type == ItemTypes.Consumable)
                {
                    _eatButton.SetActive(true);
                    // Feeding is offered only with a tamed beast, and never for the item named
                    // Relagzin.
                    if ((PlayerStats.instance.TamedBeast != null) && (id != BalanceManager.NameToId("Relagzin")))
                    {
                        _feedButton.SetActive(true);
                    }
                }
                if (type == ItemTypes.Constructions)
                {
                    _placeButton.SetActive(true);
                }
                // Throwable items reuse the place button.
                if (type == ItemTypes.ThrowAble)
                {
                    _placeButton.SetActive(true);
                }
                // Shown when the item is not already in a fast slot; because the check sits inside
                // the loop, an empty types array never shows it.
                if (!Singleton<FSManager>.Instance.InFastSlots(id))
                {
                    _fastUsageButton.SetActive(true);
                }
            }
        }

        public void DisableAndClear()
        {
            activeID = 0;
            transform.SetParent(null);
            canvas.enabled = false;
        }

        public void Eat()
        {
            Debug.Log(activeID);
            EventManager.Instance.OnEat(activeID);
            DisableAndClear();
        }

        public void Feeding()
        {
            Debug.Log(activeID);
            EventManager.Instance.OnFeeding(activeID);
            DisableAndClear();
        }

        public void Place()
        {
            // Sends an analytics event, then announces and starts placement.
            MySingleton.Instance.googleAnalytics.SendEvent("System", "Place " + DB_Core.IdToName(activeID), "Objects Use", 1);
            EventManager.Instance.RaiseOnItemSelectedToPlace(activeID);
            PlacingItemSystem.Instance.Place(activeID);
            DisableAndClear();
        }

        public void Equip()
        {
            MySingleton.Instance.googleAnalytics.SendEvent("System", "Equip " + DB_Core.IdToName(activeID), "Objects Use", 1);
            EventManager.Instance.OnEquip(activeID);
            DisableAndClear();
        }

        public void SetFastUsageSlot()
        {
            var record = InventoryDB.inventoryDB.GetRecord(activeID);
            // The fast slot gets the unlocked count, e.g. 10 held with 3 locked gives 7. The menu
            // stays open and only this button is hidden.
            EventManager.Instance.AddFastSlot(activeID, record.count - record.LockCount);
            _fastUsageButton.SetActive(false);
        }
    }
}
