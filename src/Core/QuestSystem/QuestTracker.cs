/*
 * Builds every configured quest and auto quest giver once at injection, then routes each named
 * event to the givers whose triggers include that name, so each giver can re-check its triggers.
 * It also records the IDs of finished non-repeatable quests when the game manager reports a quest
 * removed. It answers lookups of quests, givers and completion. Both subscriptions are made in
 * Construct, dropped in OnDisable and restored in OnEnable, and _listening stops them being added
 * twice.
 */
using System;
using System.Collections.Generic;
using Core.QuestSystem.Data;
using Core.QuestSystem.Configuration;
using Core.QuestSystem.QuestGivers;
using Zenject;
using UnityEngine;

namespace Core.QuestSystem
{
    public class QuestTracker : MonoBehaviour
    {
        [Inject] private DiContainer _container;
        [Inject] private QuestGameManager _gameManager;
        [Inject] private EventAggregator _eventAggregator;
        [Inject] private EventAggregatorSignal _eventSignal;
        [Inject] private QuestDataController _dataController;
        [Inject] private QuestBuilder _builder;

        /// <summary>
        /// Maps an event name to every giver that lists it among its triggers. A giver with
        /// triggers "A" and "B" sits in both lists, and a name that no giver uses has no entry.
        /// </summary>
        private Dictionary<string, List<IQuestGiver>> _trackedQuestGivers = new Dictionary<string, List<IQuestGiver>>();
        /// <summary>
        /// Holds one QuestUnit per configuration entry, in configuration order. GetQuest hands out
        /// these same instances.
        /// </summary>
        private List<QuestUnit> _quests = new List<QuestUnit>();
        private List<IQuestGiver> _givers = new List<IQuestGiver>();
        /// <summary>
        /// IDs of quests counted as finished. As a set, it holds each ID once.
        /// </summary>
        private HashSet<int> _completedQuests = new HashSet<int>();
        /// <summary>
        /// True while the event handler and the removal handler are subscribed, so OnEnable does
        /// not add them a second time.
        /// </summary>
        private bool _listening;

        /// <summary>
        /// Exposes the live set rather than a snapshot, so later completions show through
        /// references already handed out.
        /// </summary>
        public IEnumerable<int> CompletedQuests
        {
            get { return _completedQuests; }
        }

        /// <summary>
        /// Zenject calls this after filling the injected fields, so _eventSignal and the data
        /// controller are usable here. Quests and givers exist from this point on.
        /// </summary>
        [Inject]
        private void Construct()
        {
            _eventSignal.Listen(OnRecieveEvent);

            PrepareConfigData();
            
            QuestGameManager.OnQuestRemoved += OnQuestRemoveHandler;
            _listening = true;
        }

        private void OnEnable()
        {
            // Skips when handlers are already subscribed, which covers the first enable after
            // Construct. It also skips when injection has not run yet, because _eventSignal is
            // still null then.
            if (_listening || _eventSignal == null) {
                return;
            }
            _eventSignal.Listen(OnRecieveEvent);
            QuestGameManager.OnQuestRemoved += OnQuestRemoveHandler;
            _listening = true;
        }

        private void OnDisable()
        {
            QuestGameManager.OnQuestRemoved -= OnQuestRemoveHandler;
            _eventSignal.Unlisten(OnRecieveEvent);
            _listening = false;
        }

        public void AddQuestToComplete(int questID)
        {
            // Adding an ID that is already present leaves the set unchanged.
            if (_completedQuests.Contains(questID) == false) {
                _completedQuests.Add(questID);
            }
        }

        public void AddQuestToComplete(QuestUnit quest)
        {
            AddQuestToComplete(quest.ID);
        }

        public QuestUnit GetQuest(int id)
        {
            // Returns the first quest with this ID, or null when none matches.
            return _quests.Find(q => q.ID == id);
        }

        /// <summary>
        /// The tracker's own quest with this ID (built at injection, given or not yet given), or
        /// null when no configured quest has it. Used to restore a saved quest's progress.
        /// </summary>
        public QuestUnit GetLockedQuest(int id)
        {
            return GetQuest(id);
        }

        public IQuestGiver GetGiver(int questID)
        {
            // Returns the first giver created for this quest ID, or null.
            return _givers.Find(g => g.QuestID == questID);
        }

        public bool IsComplete(int id)
        {
            return _completedQuests.Contains(id);
        }

        public bool IsComplete(QuestUnit quest)
        {
            return _completedQuests.Contains(quest.ID);
        }

        private void OnRecieveEvent(string eventName)
        {
            List<IQuestGiver> haveQuestGiver = null;
            // Names with no tracked givers are ignored.
            if (_trackedQuestGivers.TryGetValue(eventName, out haveQuestGiver)) {
                for(int i = 0; i < haveQuestGiver.Count; i++) {
                    haveQuestGiver[i].CheckTriggers();
                }
            }
        }

        private void OnQuestRemoveHandler(QuestUnit quest)
        {
            // Only non-repeatable quests are recorded; a repeatable quest stays out of the
            // completed set.
            if (!quest.IsRepeatable) {
                AddQuestToComplete(quest);
            }
        }

        private void PrepareConfigData()
        {
            QuestHelper.Log("QUEST TRACKER::ON CONFIGS LOADED");
            CreateQuests();
            CreateGivers();
            QuestHelper.Log("QUEST TRACKER::LOADED CNT:{0}", _quests.Count);
        }

        private void CreateQuests()
        {
            for(int i = 0; i < _dataController.Configuration.Count; i++) {
                QuestConfig unitConfig = _dataController.Configuration[i];
                var qu = _builder.GetQuest(unitConfig);
                _quests.Add(qu);
            }
        }

        private void CreateGivers()
        {
            for(int i = 0; i < _dataController.QuestGivers.Count; i++)
            {
                QuestGiverConfig giverConfig = _dataController.QuestGivers[i];

                // The container builds each AutoQuestGiver, passing the quest ID and the trigger
                // table as extra constructor arguments, and injects its dependencies.
                var questGiver = _container.Instantiate<AutoQuestGiver>(new object[] { giverConfig.QuestID, giverConfig.Triggers });
                
                // Registers the giver under every trigger name so that OnRecieveEvent can reach
                // it.
                foreach(var kv in giverConfig.Triggers) {
                    if (_trackedQuestGivers.ContainsKey(kv.Key)) {
                        _trackedQuestGivers[kv.Key].Add(questGiver);
                    }
                    else {
                        _trackedQuestGivers.Add(kv.Key, new List<IQuestGiver>());
                        _trackedQuestGivers[kv.Key].Add(questGiver);
                    }
                }

                _givers.Add(questGiver);
            }
        }
    }
}
