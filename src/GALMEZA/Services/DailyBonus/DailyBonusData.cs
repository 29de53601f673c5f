/*
 * Stores daily-bonus state in PlayerPrefs: a day counter, a flag saying the bonus should be shown,
 * and the date of the last launch. A fixed table gives the gold reward for each day. CheckNewDay
 * sets the show flag once per calendar day. That raises OnShowStateChanged, which
 * DailyBonusSceneController listens for.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GALMEZA.Services.DailyBonus
{
    public static class DailyBonusData
    {
        private const string CURRENT_DAY_PREFS_NAME = "drawer_yliad";
        private const string NEED_TO_SHOW = "wodniw_yliad";
        private const string LAUNCH_DAY_PREFS_NAME = "daily_launch_day";

        /// <summary>
        /// Gold reward indexed by day number; GetBalance clamps the index into this table.
        /// </summary>
        private static List<int> _goldBalance = new List<int> {2, 3, 5, 10, 15, 25, 35};
        public static event Action OnShowStateChanged;

        public static int CurrentDay
        {
            get
            {

                // A day counter that has never been stored reads as 0.
                return PlayerPrefs.GetInt(CURRENT_DAY_PREFS_NAME, 0);
            }
            private set
            {
                PlayerPrefs.SetInt(CURRENT_DAY_PREFS_NAME, value);
            }
        }

        public static bool IsNeedToShow
        {
            get
            {
                return PlayerPrefs.GetInt(NEED_TO_SHOW, 0) == 1;
            }
            private set
            {
                PlayerPrefs.SetInt(NEED_TO_SHOW, value ? 1 : 0);
                // Listeners are notified on every set, even when the stored flag did not change.
                if (OnShowStateChanged != null)
                    OnShowStateChanged();
            }
        }

        public static void AddDay()
        {
            CurrentDay += 1;
        }

        public static void ClearDay()
        {
            CurrentDay = 0;
        }

        public static void SetNeedToShowState(bool isNeed)
        {
            IsNeedToShow = isNeed;
        }

        /// <summary>
        /// Called as the game starts: the first launch of a calendar day sets the bonus to show;
        /// later launches that day leave the state as it is.
        /// </summary>
        public static void CheckNewDay()
        {
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            // Compares the stored date with today's local date in yyyy-MM-dd form; a match means
            // today's launch was already handled.
            if (PlayerPrefs.GetString(LAUNCH_DAY_PREFS_NAME) == today)
                return;

            PlayerPrefs.SetString(LAUNCH_DAY_PREFS_NAME, today);
            SetNeedToShowState(true);
        }

        public static int GetBalance(int day)
        {
            // Out-of-range days clamp to the table ends: day 9 returns 35 (the entry at index 6),
            // and day -1 returns 2.
            if (day >= _goldBalance.Count)
            {
                return _goldBalance[_goldBalance.Count - 1];
            }
            else if (day < 0)
            {
                return _goldBalance[0];
            }

            return _goldBalance[day];
        }
    }
}
