/*
 * A runtime quest built from a QuestConfig. It copies the config's fields, tracks a QuestState and
 * raises two change events each time the state is set. Progress, title and reward text are derived
 * from the copied conditions, localization keys and rewards. Equality, hashing and == compare only
 * the ID, so two units built from the same config count as equal.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Core.QuestSystem.Rewards;
using Core.QuestSystem.Configuration;

namespace Core.QuestSystem
{
    public class QuestUnit : QuestConfig, IEquatable<QuestUnit>
    {
        public QuestState State { get; private set; }

        public event Action OnValuesUpdate;
        public event Action<QuestUnit> OnValuesUpdateUnit;

        /// <summary>
        /// Conditions, AdditionalData and LocalizationKeys go into new collections, so adding or
        /// removing entries here leaves the config's collections alone. The condition objects are
        /// still shared with the config, and Rewards is assigned directly.
        /// </summary>
        public QuestUnit(QuestConfig config)
        {
            ID = config.ID;
            Conditions = new List<QuestCondition>(config.Conditions);
            IsRepeatable = config.IsRepeatable;
            Rewards = config.Rewards;
            AdditionalData = new Dictionary<string, string>(config.AdditionalData);
            LocalizationKeys = new Dictionary<string, string>(config.LocalizationKeys);

            // No handler can be attached yet, so setting New here raises nothing.
            SetState(QuestState.New);
        }

        /// <summary>
        /// Averages each condition's "progress_percent" entry over all conditions, counting a
        /// missing entry as zero. Entries 100 and 50 plus a third condition with no entry give 150
        /// / 3 = 50. With no conditions the division is 0 / 0, which gives NaN.
        /// </summary>
        public float GetProgress()
        {
            float result = 0f;
            foreach(var item in Conditions) {
                if (item.AdditionalData.ContainsKey("progress_percent")) {
                    result += float.Parse(item.AdditionalData["progress_percent"]);
                }
            }

            result /= Conditions.Count;

            return result;
        }

        public string GetTitle()
        {
            return GetLocalizationText("Title");
        }

        public string GetPhrase()
        {
            return GetLocalizationText("Phrase");
        }

        /// <summary>
        /// Falls back to the key itself, so a quest with no "Title" entry shows "Title".
        /// </summary>
        private string GetLocalizationText(string key)
        {
            string result = string.Empty;
            if (LocalizationKeys.TryGetValue(key, out result) == false) {
                result = key;
            }

            return result;
        }

        /// <summary>
        /// Only the presence of "c_complete" counts; its value is not read.
        /// </summary>
        public bool IsComplete(QuestCondition condition)
        {
            return condition.AdditionalData.ContainsKey("c_complete");
        }

        public string GetInfo()
        {
            return string.Empty;
        }

        /// <summary>
        /// Joins each reward's GetInfo text with newlines and adds no trailing newline, so "100"
        /// and "5" give "100\n5". A null info, which QuestReward returns, appends nothing but still
        /// gets its separator.
        /// </summary>
        public string GetRewardInfo()
        {
            var result = new StringBuilder();

            for(int id = 0; id != Rewards.Count; id++) {
                result.Append(Rewards[id].GetInfo());

                if (id < Rewards.Count - 1) {
                    result.Append("\n");
                }
            }

            return result.ToString();
        }

        public void UpdateProgress()
        {
            SetState(QuestState.InProgress);
        }

        /// <summary>
        /// Raises both events on every call, even when the state does not change.
        /// </summary>
        public void SetState(QuestState state)
        {
            State = state;
            RaiseOnValuesUpdate();
            RaiseOnValuesUnitUpdate();
        }

        private void RaiseOnValuesUpdate()
        {
            if (OnValuesUpdate != null)
            {
                OnValuesUpdate();
            }
        }

        private void RaiseOnValuesUnitUpdate()
        {
            if (OnValuesUpdateUnit != null)
            {
                OnValuesUpdateUnit(this);
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null) {
                return false;
            }

            var q = obj as QuestUnit;
            // The casts to object make these null checks compare references instead of calling the
            // overloaded ==.
            if ((object) q == null) {
                return false;
            }

            return ID == q.ID;
        }

        public bool Equals(QuestUnit obj)
        {
            if ((object)obj == null) {
                return false;
            }

            return ID == obj.ID;
        }

        /// <summary>
        /// Hashes only the ID to stay consistent with Equals, so units act as keys by ID in sets
        /// and dictionaries.
        /// </summary>
        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }

        public static bool operator ==(QuestUnit first, QuestUnit second)
        {
            // Covers the case where both operands are null as well as the case where they are the
            // same instance.
            if (ReferenceEquals(first, second)) {
                return true;
            }

            if (((object)first == null) || ((object)second == null)) {
                return false;
            }

            return first.ID == second.ID;
        }

        public static bool operator !=(QuestUnit first, QuestUnit second)
        {
            return !(first == second);
        }
    }
}
