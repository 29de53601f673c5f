/*
 * Base reward type. It holds a loosely typed value that Newtonsoft serializes through the
 * non-public property, a flag that subclasses set once applied, and a type label. Subclasses
 * override its default info, sprite and apply behaviour.
 */
using Core.QuestSystem.Rewards;
using Newtonsoft.Json;

namespace Core.QuestSystem.Rewards
{
    public class RewardItem
    {
        [JsonProperty]
        protected object _value { get; set; }
        public bool IsRewardApplied { get; protected set; }
        public string RewardType;

        public RewardItem()
        {
        }

        public virtual string GetInfo()
        {
            return "dummy info";
        }

        public virtual object GetValue()
        {
            return _value;
        }

        public virtual string GetSprite()
        {
            return string.Empty;
        }

        public virtual void ApplyReward()
        {
        }
    }
}
