/*
 * Only passes the quest and condition to the base class. It listens to no signal, and its
 * UpdateQuestState is empty, so it never writes progress itself.
 */
using UnityEngine;
using Core.QuestSystem.Configuration;
using Core.QuestSystem.Observers;

namespace Core.QuestSystem
{
    namespace Observers
    {
        public class ParameterQuestObserver : QuestAbstractObserver
        {
            public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
            {
                base.SetObservableQuest(quest, condition);
            }

            protected override void UpdateQuestState()
            {
            }
        }
    }
}
