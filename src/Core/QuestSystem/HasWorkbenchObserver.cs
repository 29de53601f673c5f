/*
 * Completes a condition when an aggregated event named AddWorkbench plus the workbench type and
 * level arrives. SetObservableQuest builds that event name from the first object id and the Level
 * entry. It then asks the EventAggregator whether the event already exists and, if so, replays it
 * through the handler, so a workbench added earlier still counts.
 */
using UnityEngine;
using Zenject;
using Core.QuestSystem.Observers;
using Core.QuestSystem.Configuration;

namespace Core.QuestSystem
{
    namespace Observers
    {
        public class HasWorkbenchObserver : QuestAbstractObserver
        {
            private EventAggregatorSignal _signal;
            private EventAggregator _eventAggregator;

            private int _workbenchType;
            private int _workbenchLevel;

            string _targetEvent;

            [Inject]
            void Construct(EventAggregatorSignal signal,EventAggregator eventAggr)
            {
                _signal = signal;
                _eventAggregator = eventAggr;
                _signal.Listen(OnEventRecieved);
            }

            public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
            {
                base.SetObservableQuest(quest, condition);
                // Only the first ObjectIDs entry is used, and an empty list throws.
                _workbenchType = condition.ObjectIDs[0];
                _workbenchLevel = int.Parse(condition.AdditionalData["Level"]);

                // Example: type 3 and level 2 give the event name AddWorkbench3|2.
                _targetEvent = string.Format("{0}{1}|{2}", "AddWorkbench", _workbenchType, _workbenchLevel);
                SetInitialProgress();

				// This check must come after the _targetEvent assignment, because the handler
				// compares against that field.
				if(_eventAggregator.IsEventExist (_targetEvent))
					OnEventRecieved (_targetEvent);

            }

            void OnDisable()
            {
                _signal.Unlisten(OnEventRecieved);
            }


             protected override void UpdateQuestState()
            {
                if (IsQuestCompleted() || IsConditionCompleted())
                    return;
           
                    WriteProgress(string.Format("{0}/{1}", 1, 1));
                    WriteProgressPercent(1);

                WritePair("c_complete","1");
                QuestHelper.Log("Update quest observer for quest{0} my observer type:{1}", _observableQuest.ID, _observableCondition.QuestAction);
                _observableQuest.UpdateProgress();

            }

            void OnEventRecieved(string action)
            {
                if (action != _targetEvent)
                    return;

                UpdateQuestState();
            }
			
        }
    }

}
