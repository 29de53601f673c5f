/*
 * Switches the shop between tabs and pauses the game while the shop is shown. Each tab groups a
 * toggle, the objects to show for it, and a scroll view. SetTab hides the previous tab's objects,
 * shows the new ones and turns the new tab's toggle on. The Tgl_ handlers call SetTab only when
 * their toggle turns on. Enabling sets the sun time scale to 0 and tells the ad service to ignore
 * ads after pause, and disabling reverts both.
 */
using GameUI.Misc;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.Shop
{
    public class GameShopUIController : AbstractUIController
    {
        [Serializable]
        public class GameShopTab
        {
            public ShopTabType TabType;
            public Toggle ToggleView;
            public List<GameObject> ActiveObjects;
            public ScrollRectExtended Scroll;

            public void SetActive(bool isActive)
            {
                foreach (var obj in ActiveObjects)
                {
                    obj.SetActive(isActive);
                }
            }
        }

        public enum ShopTabType
        {
            /// <summary>
            /// SetTab(int) casts to these values, so their numbers are the ids that callers pass:
            /// Food is 5.
            /// </summary>
            Resources = 0,
            Coins = 1,
            Armor,
            Weapon,
            Construction,
            Food,
            Others,
            Sale
        }

        bool _initialized;

        GameShopTab _currentTab;
        public GameShopTab CurrentTab { get { return _currentTab; } }

        [SerializeField]
        ShopTabType _defaultTab;

        [SerializeField]
        List<GameShopTab> _shopTabs;

        [SerializeField]
        RectTransform _coinsContentView;
        public RectTransform CoinsContentView { get { return _coinsContentView; } }

        /// <summary>
        /// The default tab is applied only if nothing called SetTab before Start, since every
        /// SetTab call sets _initialized.
        /// </summary>
        void Start()
        {
            if (!_initialized)
                SetTab(_defaultTab);
        }

        public void SetTab(ShopTabType type)
        {
            _initialized = true;
            // Reselecting the current tab does nothing, so if setting ToggleView.isOn below
            // triggers a Tgl_ handler, that nested call returns here.
            if (_currentTab != null && _currentTab.TabType == type)
                return;

            if (_currentTab != null)
                _currentTab.SetActive(false);

            // An unknown type leaves no current tab, with the old tab already hidden.
            _currentTab = _shopTabs.Find(tab => tab.TabType == type);

            if (_currentTab == null)
                return;

            _currentTab.SetActive(true);

            if (!_currentTab.ToggleView.isOn)
                _currentTab.ToggleView.isOn = true;
        }

        public void SetTab(int id)
        {
            SetTab((GameShopUIController.ShopTabType)id);
        }

        /// <summary>
        /// Moves the given transform to its parent's origin.
        /// </summary>
        public void ScrollToHeader(RectTransform t)
        {
            t.localPosition = Vector3.zero;
        }

        public void Tgl_showCoinsTab(Toggle toggle)
        {
            if (!toggle.isOn)
                return;

            SetTab(ShopTabType.Coins);
        }

        public void Tgl_showResourceTab(Toggle toggle)
        {
            if (!toggle.isOn)
                return;

            SetTab(ShopTabType.Resources);
        }

        public void Tgl_showArmorTab(Toggle toggle)
        {
            if (!toggle.isOn)
                return;

            SetTab(ShopTabType.Armor);
        }

        public void Tgl_showWeaponTab(Toggle toggle)
        {
            if (!toggle.isOn)
                return;

            SetTab(ShopTabType.Weapon);
        }

        public void Tgl_showConstructionTab(Toggle toggle)
        {
            if (!toggle.isOn)
                return;

            SetTab(ShopTabType.Construction);
        }

        public void Tgl_showFoodTab(Toggle toggle)
        {
            if (!toggle.isOn)
                return;

            SetTab(ShopTabType.Food);
        }

        public void Tgl_showOthersTab(Toggle toggle)
        {
            if (!toggle.isOn)
                return;

            SetTab(ShopTabType.Others);
        }

        public void Tgl_showSaleTab(Toggle toggle)
        {
            if (!toggle.isOn)
                return;

            SetTab(ShopTabType.Sale);
        }

        /// <summary>
        /// Resets both the sun time scale and Unity's Time.timeScale to normal speed.
        /// </summary>
        public void MainMenuTimeScale()
        {
            SunController.SetTimeScale(1f);
            Time.timeScale = 1f;
        }

        void OnEnable()
        {
            SunController.SetTimeScale(0f);
            Advertise.AdvertiseService.Instance.SetIgnoreADAfterPause(true);
        }

        void OnDisable()
        {
            Advertise.AdvertiseService.Instance.SetIgnoreADAfterPause(false);
            SunController.SetTimeScale(1f);
        }
    }
}
