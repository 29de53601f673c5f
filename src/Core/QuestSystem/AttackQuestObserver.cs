/*
 * Listens for attack signals and completes its condition in one step when an Attack arrives with a
 * matching target id and weapon id. Construct subscribes to the signal during injection.
 * SetObservableQuest must then supply the id lists before any signal arrives, and OnDisable
 * unsubscribes.
 */
using UnityEngine;
using Zenject;
using System.Collections.Generic;
using Core.QuestSystem;
using Core.QuestSystem.Configuration;


namespace Core.QuestSystem
{
    namespace Observers
    {
        public class AttackQuestObserver : QuestAbstractObserver
        {
            private AttackSignal _attackSignal;
           
            private List<int> _targetID;
            private List<int> _weaponID;

            [Inject]
            private void Construct(AttackSignal signal)
            {
                _attackSignal = signal;
                _attackSignal.Listen(OnAttackRecieved);
            }

            public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
            {
                base.SetObservableQuest(quest, condition);
                _targetID = condition.ObjectIDs;
                // Both filters take the same ObjectIDs list, so a hit passes only when the target
                // id and the weapon id each appear in that one list.
                _weaponID = condition.ObjectIDs;
            }

            void OnDisable()
            {
                _attackSignal.Unlisten(OnAttackRecieved);
            }

            protected override void UpdateQuestState()
            {
                if (IsQuestCompleted() || IsConditionCompleted())
                    return;

                // Progress is written as 1/1 and 100% because a single matching attack satisfies
                // the condition.
                WriteProgress(string.Format("{0}/{1}", 1, 1)); 
                WriteProgressPercent(1);

                WritePair("c_complete" , "1");
                QuestHelper.Log("Update quest observer for quest{0} my observer type:{1}", _observableQuest.ID, _observableCondition.QuestAction);
                _observableQuest.UpdateProgress();
                
            }

            void OnAttackRecieved(string action, string targetID, string weaponID)
            {
                 
                if (action != "Attack") return;

                // int.Parse throws on a non-numeric id instead of skipping the signal.
                if (!_targetID.Contains(int.Parse(targetID)))
                    return;

                if (!_weaponID.Contains(int.Parse(weaponID)))
                    return;

                UpdateQuestState();
            }
        }
    }
}
