/*
 * Opens the shop at a relevant item after certain helper messages close. It records the last
 * message type reported by OnCompleteAction. When a helper view becomes inactive and that type is
 * one of eight tracked values, the mapped handler runs. Each handler opens the store by invoking
 * the backpack and store button clicks and switches to the Food tab. All handlers except LowFood
 * then scroll to a specific item after a 0.1 second real-time delay.
 */
using GameItems;
using GameUI.Shop;
using HelperSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.Helper
{
    public class HelperUIStatsObserver : MonoBehaviour
    {
        [SerializeField]
        Button _backpackButton;
        [SerializeField]
        Button _storeButton;
        [SerializeField]
        GameShopUIController _shopController;

        Dictionary<int, Action> _trackedMessages = new Dictionary<int, Action>();
        GameShopUIController.ShopTabType _shopTabType = GameShopUIController.ShopTabType.Coins;

        HelperMessageType _lastMessage;
        Action _strategy;

        IEnumerator _scrollDelay;

        void Awake()
        {
            // Keys are HelperMessageType values cast to int, and each handler is mapped from two
            // different message types.
            _trackedMessages.Add(54, LowFood);
            _trackedMessages.Add(55, LowHealth);
            _trackedMessages.Add(57, LowMadness);
            _trackedMessages.Add(56, LowWater);

            _trackedMessages.Add(23, LowHealth);
            _trackedMessages.Add(24, LowFood);
            _trackedMessages.Add(26, LowMadness);
            _trackedMessages.Add(25, LowWater);
        }

        void OnEnable()
        {
            SingletonMonoBehaviour<HelperController>.Instance.OnCompleteAction += OnCompleteCondition;
            HelperUIController.OnViewStateChanged += OnHelperViewStateChanged;
        }

        void OnDisable()
        {
            SingletonMonoBehaviour<HelperController>.Instance.OnCompleteAction -= OnCompleteCondition;
            HelperUIController.OnViewStateChanged -= OnHelperViewStateChanged;
        }

        void OnHelperViewStateChanged(bool viewState, GameObject viewObj)
        {
            // Only closing a view triggers a strategy, and only when the last completed message is
            // tracked. The recorded message is never cleared, so later closings repeat the same
            // strategy until another message completes.
            if (!viewState)
            {
                if (!_trackedMessages.ContainsKey((int)_lastMessage))
                    return;

                PickStrategy();
                if (_strategy != null)
                    _strategy();
            }
        }

        void OnCompleteCondition(HelperMessageType message)
        {
            _lastMessage = message;
        }

        void OpenStore()
        {
            _backpackButton.onClick.Invoke();
            _storeButton.onClick.Invoke();
        }

        void ShowTab()
        {
            _shopController.SetTab(GameShopUIController.ShopTabType.Food);
        }

        void CenterElement()
        {
        }

        void PickStrategy()
        {
            _strategy = _trackedMessages[(int)_lastMessage];
        }

        IEnumerator ScrollDelay(AllItems item)
        {
            // The wait uses real time, so it still elapses when Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(0.1f);
            // The enum member's name is converted to the balance item ID.
            ScrollToItem(BalanceManager.NameToId(item.ToString()));
            _scrollDelay = null;
        }

        /// <summary>
        /// Starting a new scroll cancels a pending one, so only the latest request runs.
        /// </summary>
        void LateScrollToItem(AllItems item)
        {
            if (_scrollDelay != null)
                StopCoroutine(_scrollDelay);

            _scrollDelay = ScrollDelay(item);
            StartCoroutine(_scrollDelay);
        }

        public void LowHealth()
        {
            _shopTabType = GameShopUIController.ShopTabType.Food;
            OpenStore();
            ShowTab();
            LateScrollToItem(AllItems.Medicine1);
        }

        public void LowMadness()
        {
            _shopTabType = GameShopUIController.ShopTabType.Food;
            OpenStore();
            ShowTab();
            LateScrollToItem(AllItems.Relagzin);
        }

        public void LowWater()
        {
            _shopTabType = GameShopUIController.ShopTabType.Food;
            OpenStore();
            ShowTab();
            LateScrollToItem(AllItems.FreshWater);
        }

        public void LowFood()
        {
            _shopTabType = GameShopUIController.ShopTabType.Food;
            OpenStore();
            ShowTab();
        }

        void ScrollToItem(int itemID)
        {
            var tab = _shopController.CurrentTab;
            var slots = new List<ShopSlot>(tab.Scroll.content.GetComponentsInChildren<ShopSlot>());
            RectTransform rect = null;
            // A slot is matched by the ID of its first item.
            var slot = slots.Find(s => s.items[0].id == itemID);
            if (slot != null)
            {
                rect = slot.transform as RectTransform;
            }
            // rect stays null when no slot matches, and CenterAt is called either way.
            tab.Scroll.CenterAt(rect, 3f, false);
        }
    }
}
