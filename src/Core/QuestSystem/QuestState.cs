/*
 * Quest lifecycle states; Unknown is 0, so a default value reads as Unknown.
 */
namespace Core.QuestSystem
{
    public enum QuestState
    {
        Unknown,
        New,
        InProgress,
        Complete,
        RewardApplied,
        Failed
    }
}
