/*
 * Lists the quest action kinds and the string keys the quest system shares for localization,
 * rewards, conditions, extra parameters and observers. The enum members take implicit values from
 * 0 in declaration order, so Place is 0 and Timer is 17, and inserting a member shifts every later
 * value.
 */
namespace Core.QuestSystem
{
    public enum ActionType
    {
        Place, Craft, Sleep, GetItem, Attack, Tame, OpenMenu, HasItem, Equip,
        Eat, HasWorkbench, Feed, Level, Unlock, Harvest, Parameter, Use, Timer
    }
    public static class QuestConstants
    {
        public const string LOCALIZATION_TITLE_KEY = "Title";
        public const string LOCALIZATION_PHRASE_KEY = "Phrase";
        public const string REWARD_COINS = "Coins";
        public const string REWARD_EXP = "Exp";
        public const string REWARD_ITEM = "Item";
        public const string REWARD_QUEST = "Quest";
        /// <summary>
        /// The condition key uses a c_ prefix, and the observer keys below use o_, unlike the plain
        /// reward and extra keys.
        /// </summary>
        public const string CONDITION_COMPLETE = "c_complete";
        public const string ADDITIONAL_COUNT = "Count";
        public const string ADDITIONAL_LEVEL = "Level";
        public const string ADDITIONAL_SPRITE_NAME = "SpriteName";
        /// <summary>
        /// The two progress keys differ only by the _percent suffix and are lower case, while the
        /// other extra keys are capitalized.
        /// </summary>
        public const string ADDITIONAL_PROGRESS_PERCENT = "progress_percent";
        public const string ADDITIONAL_PROGRESS = "progress";
        public const string ADDITIONAL_NAME = "Name";
        public const string ADDITIONAL_CATEGORY = "Category";

        /// <summary>
        /// Observer keys exist for seven of the action kinds: Eat, Feed, Place, Craft, Sleep,
        /// GetItem and HasItem.
        /// </summary>
        public const string OBSERVER_EAT = "o_eat";
        public const string OBSERVER_FEED = "o_feed";
        public const string OBSERVER_PLACE = "o_place";
        public const string OBSERVER_CRAFT = "o_craft";
        public const string OBSERVER_SLEEP = "o_sleep";
        public const string OBSERVER_GET_ITEM = "o_getItem";
        public const string OBSERVER_HAS_ITEM = "o_hasItem";
    }
}
