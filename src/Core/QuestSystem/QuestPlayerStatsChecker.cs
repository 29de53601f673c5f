/*
 * Turns player stat updates into player signals for quest-giver triggers about stats. Triggers
 * whose keys contain "Stats" are collected from the data controller's quest givers. On each
 * OnUpdateStats event, every collected key is parsed and checked against the matching stat, and a
 * key that passes is fired as the signal action with an empty value.
 */
using System;
using System.Collections.Generic;
using Core.QuestSystem.Data;
using GameEvents;
using UnityEngine;
using Zenject;

namespace Core.QuestSystem
{
    public class QuestPlayerStatsChecker : MonoBehaviour
    {
        [Inject] private QuestDataController _dataController;

        [Inject] private PlayerSignal _playerSignal;

        private Dictionary<string, bool> _triggers = new Dictionary<string, bool>();

        private char[] _separator = new[] {'|'};

        void OnEnable()
        {
            // Handlers are attached on enable and removed on disable, so stat checks and config
            // reloads are ignored while the component is disabled.
            EventManager.Instance.OnUpdateStats += CheckStats;
            _dataController.OnConfigsLoaded += TakeTriggerConfigs;
        }

        void OnDisable()
        {
            EventManager.Instance.OnUpdateStats -= CheckStats;
            _dataController.OnConfigsLoaded -= TakeTriggerConfigs;
        }


        /// <summary>
        /// Also injected, so triggers are read once at injection and again on each config load; a
        /// key seen twice keeps its latest value.
        /// </summary>
        [Inject]
        private void TakeTriggerConfigs()
        {
            for (int i = 0; i < _dataController.QuestGivers.Count; i++)
            {
                var giver = _dataController.QuestGivers[i];
                foreach (var trigger in giver.Triggers)
                {
                    if (trigger.Key.Contains("Stats"))
                        _triggers[trigger.Key] = trigger.Value;
                }
            }
        }

        private void CheckStats(float Madness, float Eat, float Health, float Water)
        {
            if (_triggers == null)
            {
                return;
            }

            foreach (var trigger in _triggers)
            {
                // Keys take the form name|threshold|flag, e.g. "StatsHealth|50|true"; each needs
                // three parts and a bool third part, or the indexing or Convert.ToBoolean throws.
                string[] tempArr = trigger.Key.Split(_separator);

                var comparator = Convert.ToBoolean(tempArr[2]);

                // Names other than the four below are parsed but fire nothing.
                switch (tempArr[0])
                {
                    case "StatsHealth":
                        if (DoCheck(int.Parse(tempArr[1]), comparator, Health))
                        {
                            // The signal fires on every stats update while the check holds, not
                            // only when it first becomes true.
                            _playerSignal.Fire(trigger.Key, string.Empty);
                        }
                        break;
                    case "StatsMadness":
                        if (DoCheck(int.Parse(tempArr[1]), comparator, Madness))
                        {
                            _playerSignal.Fire(trigger.Key, string.Empty);
                        }
                        break;
                    case "StatsEat":
                        if (DoCheck(int.Parse(tempArr[1]), comparator, Eat))
                        {
                            _playerSignal.Fire(trigger.Key, string.Empty);
                        }
                        break;
                    case "StatsWater":
                        if (DoCheck(int.Parse(tempArr[1]), comparator, Water))
                        {
                            _playerSignal.Fire(trigger.Key, string.Empty);
                        }
                        break;
                }
            }
        }

        private bool DoCheck(float statValue, bool compare, float curStat)
        {
            // The stat is scaled by 100 before a strict comparison. With threshold 50, flag true
            // and Health 0.6, 60 > 50 passes; flag false instead needs the stat below 0.5.
            return compare ? curStat * 100 > statValue : curStat * 100 < statValue;
        }
    }
}
