/*
 * Adds its quest to the quest manager once every trigger's expected value matches whether the
 * event aggregator holds that event. The tracker supplies the quest and blocks ones it marks
 * complete.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Core.QuestSystem.QuestGivers
{
    public class AutoQuestGiver : IQuestGiver
    {
        public int QuestID { get; set; }

        public Dictionary<string, bool> Triggers { get { return _triggers; } }


        private Dictionary<string, bool> _triggers;
        [Inject] private EventAggregator _eventAggregator;
        [Inject] private QuestGameManager _gameManager;
        [Inject] private QuestTracker _tracker;


        public AutoQuestGiver(int questID, Dictionary<string, bool> triggers)
        {
            QuestID = questID;
            _triggers = triggers;
        }

        public void CheckTriggers()
        {
            foreach (var trigger in _triggers)
            {
                Debug.Log(" TRIGGER = "+trigger.Key);
                bool isCompleted = _eventAggregator.IsEventExist(trigger.Key);

                // A true trigger needs the event present and a false one needs it absent; the
                // first mismatch ends the check, while an empty trigger set always passes.
                if (isCompleted != trigger.Value)
                    return;
            }

            if (_tracker.IsComplete(QuestID))
                return;

            _gameManager.AddQuest(_tracker.GetQuest(QuestID));
        }
    }
}
