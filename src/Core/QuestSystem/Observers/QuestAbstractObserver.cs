/*
 * Base for MonoBehaviour observers that each watch one condition of one quest. SetObservableQuest
 * must run first, because every helper reads the stored quest and condition. Progress is written
 * as string pairs into the condition's AdditionalData dictionary. Subclasses implement
 * UpdateQuestState to decide when the condition is done and then ask the quest to update.
 */
using Core.QuestSystem.Configuration;
using UnityEngine;

namespace Core.QuestSystem.Observers
{
    public abstract class QuestAbstractObserver : MonoBehaviour
    {
        protected abstract void UpdateQuestState();

        protected QuestUnit _observableQuest;

        protected QuestCondition _observableCondition;

        public virtual void SetObservableQuest(QuestUnit quest, QuestCondition condition)
        {
            _observableQuest = quest;
            _observableCondition = condition;
        }

        protected virtual void SetInitialProgress()
        {
            WriteProgress(string.Format("{0}/{1}", 0, 1));
            WriteProgressPercent(0);
        }

        /// <summary>
        /// Returns the stored value for key, or first stores defaultValue under it so later reads
        /// find it; e.g. a missing "Count" with default "3" is added and "3" returned.
        /// </summary>
        protected string GetAdditionalValue(string key, string defaultValue)
        {
            var value = defaultValue;
            bool isExist = _observableCondition.AdditionalData.TryGetValue(key, out value);

            if (isExist)
                return value;

            value = defaultValue;
            _observableCondition.AdditionalData.Add(key, value);

            return value;
        }

        /// <summary>
        /// Formats with float.ToString(), so the stored text follows the current culture's number
        /// format.
        /// </summary>
        protected void WriteProgressPercent(float percentValue)
        {
            WritePair("progress_percent", percentValue.ToString());
        }

        protected void WriteProgress(string progress)
        {
            WritePair("progress", progress);
        }

        protected void WritePair(string key, string value)
        {
            if (_observableCondition.AdditionalData.ContainsKey(key))
            {
                _observableCondition.AdditionalData[key] = value;
                return;
            }
            _observableCondition.AdditionalData.Add(key, value);
        }

        protected bool IsQuestCompleted()
        {
            return _observableQuest.State == QuestState.Complete ||
                   _observableQuest.State == QuestState.RewardApplied;
        }

        protected bool IsConditionCompleted()
        {
            return _observableQuest.IsComplete(_observableCondition);
        }
    }
}
