/*
 * Quest reward that grants its integer value as gold through the wallet. It shows the amount as
 * info and uses "Coins" as both its type and its sprite.
 */
using Core.QuestSystem.Rewards;

namespace Core.QuestSystem.Rewards
{
    public class CoinsReward : RewardItem
    {
        private const string LOCALIZATION_KEY = "Rewards.Coins";
        private const string SPRITE_NAME = "Coins";

        public CoinsReward(int value)
        {
            _value = value;
            RewardType = SPRITE_NAME;
        }

        public override string GetInfo()
        {
            return _value.ToString();
        }

        public override string GetSprite()
        {
            return SPRITE_NAME;
        }

        public override void ApplyReward()
        {
            base.ApplyReward();

            // _value is held as an object, and the cast unboxes the int stored by the constructor.
            Wallet.AddCurrency("GOLD", (int)_value);

            IsRewardApplied = true;
        }
    }
}
