/*
 * Fills the daily bonus panel and handles its buttons. On Start it sends an analytics event with
 * the current day, sets each day view's title key, gold amount and received state, and shows the
 * wallet's gold. Receiving adds the current day's gold and advances the day. Every button ends by
 * marking the bonus as not needing to be shown and unloading the bonus scene.
 */
using UnityEngine;
using UnityEngine.UI;
using GALMEZA.Services.DailyBonus;
using UnityEngine.SceneManagement;

namespace GameUI.DailyBonus
{
    public class DailyBonusUIController : MonoBehaviour
    {
        private const string localizationBaseKey = "day";
        private const string SCENE_NAME = "Daily Bonus";

        [SerializeField]
        private DailyBonusContentView[] _views;

        [SerializeField]
        private Text _coinsLabel;

        void Start()
        {
            SetViews();
            _coinsLabel.text = Wallet.Gold.ToString();
        }

        private void SetViews()
        {
            DevToDev.CustomEventParams eventParameters = new DevToDev.CustomEventParams();
            eventParameters.AddParam(localizationBaseKey, DailyBonusData.CurrentDay);
            DevToDev.Analytics.CustomEvent("Daily bonus display", eventParameters);

            for (int i = 0; i < _views.Length; i++)
            {
                // Views use zero-based indices but one-based title keys, so view 0 gets "day1".
                // Views below the current day show as received: a current day of 2 marks views 0
                // and 1.
                _views[i]
                    .SetTitle(localizationBaseKey + (i+1).ToString())
                    .SetCost(DailyBonusData.GetBalance(i))
                    .SetState(i < DailyBonusData.CurrentDay);
            }
        }

        public void Btn_close()
        {
            // Once the day counter passes 6, it is cleared before the panel closes.
            if (DailyBonusData.CurrentDay > 6)
                DailyBonusData.ClearDay();

            DailyBonusData.SetNeedToShowState(false);
            SceneManager.UnloadScene(SCENE_NAME);
        }

        /// <summary>
        /// Gives the day's gold (the first day not yet received) and marks it received.
        /// </summary>
        public void Btn_recieve()
        {
            Wallet.AddCurrency(Wallet.GOLD_PREFS_NAME, DailyBonusData.GetBalance(DailyBonusData.CurrentDay));
            DailyBonusData.AddDay();
            Btn_close();
        }

        public void Btn_openStore()
        {
            // Finds the shop button by name, fires its click handlers, and then closes this panel.
            GameObject shopButton = GameObject.Find("ShopButton");
            if (shopButton != null)
            {
                Button b = shopButton.GetComponent<Button>();
                b.onClick.Invoke();
            }

            Btn_close();
        }
    }

}
