/*
 * Quest giver contract with a settable quest ID and a trigger check.
 */
namespace Core.QuestSystem.QuestGivers
{
    public interface IQuestGiver
    {
        int QuestID { get; set; }
        void CheckTriggers();
    }
}
