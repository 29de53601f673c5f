/*
 * Completes a condition when an OpenMenu event is raised and the EventAggregator reports the menu
 * name given in the condition's Name entry. The signal carries only the event name, so the handler
 * reads the menu value from the aggregator afterward. A match writes 1/1, 100% and c_complete,
 * then notifies the quest.
 */
using UnityEngine;
using Zenject;
using Core.QuestSystem.Observers;
using Core.QuestSystem;
using Core.QuestSystem.Configuration;

namespace Core.QuestSystem
{
    namespace Observers
    {
        public class OpenMenuQuestObserver : QuestAbstractObserver
        {
            private EventAggregatorSignal _signal;
            private EventAggregator _aggregator;

            private string _menuName;

            [Inject]
            void Construct(EventAggregatorSignal signal, EventAggregator aggregator)
            {
                _signal = signal;
                _aggregator = aggregator;
                _signal.Listen(OnEventRecieved);
            }

            void OnDisable()
            {
                _signal.Unlisten(OnEventRecieved);
            }

            public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
            {
                base.SetObservableQuest(quest, condition);
                _menuName = GetAdditionalValue("Name", string.Empty);
                SetInitialProgress();
            }

          protected override void UpdateQuestState()
            {

                // Menu openings after completion stop here.
                if (IsQuestCompleted() || IsConditionCompleted())
                    return;

                WriteProgress(string.Format("{0}/{1}", 1, 1));
                WriteProgressPercent(1);

                WritePair("c_complete", "1");
                QuestHelper.Log("Update quest observer for quest{0} my observer type:{1}", _observableQuest.ID, _observableCondition.QuestAction);
                _observableQuest.UpdateProgress();

            }

            void OnEventRecieved(string action)
            {
                if (action != "OpenMenu") return;

                // String inequality compares contents, so the aggregator's value must equal the
                // configured name exactly, including case.
                if (_aggregator.GetEventValue(action) != _menuName)
                    return;

                    UpdateQuestState();
             
            }


        }


    }
}
