/*
 * Persists quest progress under key "QUEST_OBSERVER". On save it captures active quests plus
 * completed ones, along with their states and additional data. On load it rebuilds them from the
 * tracker's locked quest definitions: it copies the saved dictionaries, sets the saved state,
 * re-adds quests whose reward is not yet applied to the manager, and marks the completed IDs in
 * the tracker. The constructor loads at once unless a new game is starting.
 */
using System;
using System.Collections.Generic;
using Core.QuestSystem;
using Core.QuestSystem.Configuration;
using Newtonsoft.Json;

namespace SaveSystem.Observers
{
    public class QuestObserver : AbstractObserver
    {
        private QuestTracker _tracker;
        private QuestGameManager _questManager;
        private QuestSnapshot _snapshot;

        public QuestObserver(QuestTracker tracker, QuestGameManager questManager)
        {
            _tracker = tracker;
            _questManager = questManager;
            OnLoadHandler();
        }

        protected override string SAVE_KEY => "QUEST_OBSERVER";

        protected override void OnLoadHandler()
        {
            if (MySingleton.isNewGame)
                return;

            string snapshotData = SaveController.GetKey<string>(SAVE_KEY, MySingleton.saveID);

            if (String.IsNullOrEmpty(snapshotData))
                return;

            _snapshot = JsonConvert.DeserializeObject<QuestSnapshot>(snapshotData);
            ApplySnapshot();
        }

        protected override void OnSaveHandler(int saveID)
        {
            _snapshot = new QuestSnapshot(_tracker, _questManager);
            SaveController.instance.WriteKey(SAVE_KEY, _snapshot.GetData(), saveID);
        }

        protected override void ApplySnapshot()
        {
            if (_snapshot == null)
                return;

            if (!_snapshot.Quests.IsNullOrEmpty())
            {
                foreach (QuestConfig config in _snapshot.Quests)
                {
                    // Saved data only supplies state and dictionaries. The quest object itself
                    // comes from the tracker by ID.
                    QuestUnit quest = _tracker.GetLockedQuest(config.ID);


                    quest.AdditionalData = new Dictionary<string, string>(config.AdditionalData);
                    // Conditions are paired by index, so the saved config needs at least as many
                    // conditions, in the same order, as the tracker's quest.
                    for (int i = 0; i < quest.Conditions.Count; i++)
                    {
                        quest.Conditions[i].AdditionalData = new Dictionary<string, string>(config.Conditions[i].AdditionalData);
                    }

                    // The saved QuestStates must hold an entry for every quest in Quests, and the
                    // snapshot constructor adds one alongside each quest.
                    quest.SetState(_snapshot.QuestStates[quest.ID]);

                    // Example: a saved state of RewardApplied restores the state but keeps the
                    // quest out of the manager's active list.
                    if (quest.State != QuestState.RewardApplied)
                        _questManager.AddQuest(quest);
                }

            }

            if (_snapshot.CompletedQuests != null)
            {
                foreach (int item in _snapshot.CompletedQuests)
                {
                    _tracker.AddQuestToComplete(item);
                }
            }
        }
    }

    public class QuestSnapshot : AbstractSnapshot
    {
        public HashSet<int> CompletedQuests;
        public List<QuestConfig> Quests;
        public Dictionary<int, QuestState> QuestStates;

        [JsonConstructor]
        public QuestSnapshot()
        {
        }

        public QuestSnapshot(QuestTracker tracker, QuestGameManager questManager)
        {
            // The set is copied, so later tracker changes do not alter an already-built snapshot.
            CompletedQuests = new HashSet<int>(tracker.CompletedQuests);
            Quests = new List<QuestConfig>();

            QuestStates = new Dictionary<int, QuestState>();

            foreach (QuestUnit item in questManager.ActiveQuests)
            {
                // Quest units are stored as their QuestConfig base, so serialization writes the
                // config fields used on load.
                Quests.Add(item);
                QuestStates.Add(item.ID, item.State);
            }

            foreach (int itemID in tracker.CompletedQuests)
            {
                QuestUnit item = tracker.GetQuest(itemID);
                // A completed quest that is already listed as active is skipped, so each quest is
                // saved once.
                if (!Quests.Contains(item))
                {
                    Quests.Add(item);
                    QuestStates.Add(item.ID, item.State);
                }
            }
        }

        public override string GetData()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
