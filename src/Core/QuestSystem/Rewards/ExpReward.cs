/*
 * Quest reward that adds its integer value to the player's experience. Its type is "Exp" while its
 * sprite is "Experience".
 */
using Core.QuestSystem.Rewards;

namespace Core.QuestSystem.Rewards
{
    public class ExpReward : RewardItem
    {
        private const string LOCALIZATION_KEY = "Rewards.Exp";
        private const string SPRITE_NAME = "Experience";

        public ExpReward(int value)
        {
            _value = value;
            RewardType = "Exp";
        }

        public override string GetSprite()
        {
            return SPRITE_NAME;
        }

        public override string GetInfo()
        {
            return _value.ToString();
        }

        public override void ApplyReward()
        {
            base.ApplyReward();

            // Writes straight to the static experience total; nothing here limits or checks the
            // sum.
            PlayerStats.experience += (int)_value;

            IsRewardApplied = true;
        }
    }
}
