/*
 * Builds a reward object from a type name and a raw config value. Each reward is created through
 * the Zenject container, so its injected dependencies are filled while the value is passed as a
 * constructor argument.
 */
using System;
using UnityEngine;
using Zenject;

namespace Core.QuestSystem.Rewards
{
    public class RewardParser
    {
        private DiContainer _container;

        public RewardParser(DiContainer container)
        {
            _container = container;
        }

        public RewardItem GetReward(string rewardType, object value)
        {
            switch (rewardType)
            {
                case "Coins":
                    return GetCoinsReward(value);
                case "Exp":
                    return GetExpReward(value);
                case "Item":
                    return GetItemReward(value);
                case "Quest":
                    return GetQuestReward(value);
            }

            // An unknown type only logs an error and returns null, so callers must handle a null
            // reward.
            Debug.LogErrorFormat("Incorrect reward type {0}!", rewardType);
            return null;
        }

        private RewardItem GetCoinsReward(object value)
        {
            // Convert.ToInt32 accepts a boxed long from JSON or a numeric string like "10";
            // non-numeric text throws FormatException.
            int count = Convert.ToInt32(value);
            CoinsReward reward = _container.Instantiate<CoinsReward>(new object[] {count});
            return reward;
        }

        private RewardItem GetExpReward(object value)
        {
            int count = Convert.ToInt32(value);
            ExpReward reward = _container.Instantiate<ExpReward>(new object[] {count});
            return reward;
        }

        private RewardItem GetItemReward(object value)
        {
            // Item values pass through unconverted, so ItemReward receives whatever type the
            // config held.
            ItemReward reward = _container.Instantiate<ItemReward>(new object[] {value});
            return reward;
        }

        private RewardItem GetQuestReward(object value)
        {
            int id = Convert.ToInt32(value);
            QuestReward reward = _container.Instantiate<QuestReward>(new object[] {id});
            return reward;
        }
    }
}
