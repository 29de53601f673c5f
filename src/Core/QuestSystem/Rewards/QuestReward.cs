/*
 * Quest reward whose value is another quest's ID. Applying it looks that quest up in the tracker
 * and passes it to the game manager's AddQuest.
 */
using Zenject;

namespace Core.QuestSystem.Rewards
{
    public class QuestReward : RewardItem
    {
        private const string LOCALIZATION_KEY = "Rewards.Quest";
        [Inject] private QuestGameManager _gameManager;
        [Inject] private QuestTracker _tracker;

        public QuestReward(int value)
        {
            _value = value;
            RewardType = "Quest";
        }

        public override string GetInfo()
        {
            return null;
        }

        public override void ApplyReward()
        {
            base.ApplyReward();

            // Convert.ToInt32 accepts any boxed numeric type as well as a numeric string. An ID
            // the tracker does not know adds nothing, yet the reward is still marked as applied.
            var quest = _tracker.GetQuest(System.Convert.ToInt32(_value));
            if (quest != null)
            {
                _gameManager.AddQuest(quest);
            }

            IsRewardApplied = true;
        }    
    }
}
