/*
 * Turns a QuestConfig into a QuestUnit after passing each configured reward through the
 * RewardParser by type and value.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.QuestSystem.Rewards;

namespace Core.QuestSystem
{
    using Core.QuestSystem.Configuration;
    public class QuestBuilder
    {
        private RewardParser _rewardParser;

        public QuestBuilder(RewardParser parser)
        {
            _rewardParser = parser;
        }

        public QuestUnit GetQuest(QuestConfig config)
        {
            List<RewardItem> modifiedRewardList = new List<RewardItem>();
            foreach (var reward in config.Rewards)
            { 
                var modifiedReward = _rewardParser.GetReward(reward.RewardType, reward.GetValue());
                modifiedRewardList.Add(modifiedReward);
            }

            // Replaces the list on the passed config itself. Every holder of that config sees the
            // parsed rewards, and the QuestUnit is built from them.
            config.Rewards = new List<RewardItem>(modifiedRewardList);

            QuestUnit quest = new QuestUnit(config);
            return quest;
        }
    }
}
