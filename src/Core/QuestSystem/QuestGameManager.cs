/*
 * Holds the list of active quests and moves each one from added to completed (once all of its
 * conditions report complete) and then to rewarded. Each add, remove or completion re-wires the
 * manager's handler on every active quest's OnValuesUpdateUnit event. Each add also creates
 * observer objects for the conditions. Observer updates flow back through OnQuestUpdatedHandler,
 * which may complete the quest. Static events announce the changes, and Save runs after each one.
 */
using System;
using System.Collections.Generic;
using Core.QuestSystem.Observers;
using UnityEngine;
using Zenject;

namespace Core.QuestSystem
{
    public class QuestGameManager : MonoBehaviour
    {
        /// <summary>
        /// Each event starts with an empty delegate, so raising it needs no null check even with no
        /// subscribers.
        /// </summary>
        public static event Action OnValuesChanged = delegate { };
        public static event Action<QuestUnit> OnQuestAdded = delegate { };
        public static event Action<QuestUnit> OnQuestRemoved = delegate { };
        public static event Action<QuestUnit> OnQuestComplete = delegate { };
        public static event Action<QuestUnit> OnQuestUpdate = delegate { };

        [Inject] private ObserverFactory _observerFactory;

        private List<QuestUnit> _activeQuests = new List<QuestUnit>();

        public List<QuestUnit> ActiveQuests
        {
            get { return _activeQuests; }
        }


        private void Awake()
        {
            Load();
        }

        public bool AddQuest(QuestUnit quest)
        {
            if (quest == null)
                return false;

            // QuestOnTrack uses List.Contains, so adding a quest already in the list returns false
            // without raising events again.
            if (QuestOnTrack(quest))
                return false;

            QuestHelper.Log("Quest added!");
            _activeQuests.Add(quest);
            RaiseOnQuestAdded(quest);
            Save();
            return true;
        }

        public bool RemoveQuest(QuestUnit quest)
        {
            if (quest == null || !QuestOnTrack(quest))
                return false;

            QuestHelper.Log("Quest removed");
            _activeQuests.Remove(quest);
            // The quest is already out of the list, so the resubscribe loop in RaiseOnQuestRemoved
            // would not reach it; its handler is detached here instead.
            quest.OnValuesUpdateUnit -= OnQuestUpdatedHandler;
            RaiseOnQuestRemoved(quest);
            Save();
            return true;
        }

        public bool CompleteQuest(QuestUnit quest)
        {
            if (quest == null || quest.State == QuestState.Complete || quest.State == QuestState.RewardApplied)
                return false;

            QuestHelper.Log("quest completed!");
            quest.SetState(QuestState.Complete);
            RaiseOnQuestComplete(quest);
            Save();
            return true;
        }

        public bool ApplyReward(QuestUnit quest)
        {
            // Only a quest in Complete state passes; after its rewards run it becomes
            // RewardApplied, so a second call returns false.
            if (quest == null || quest.State != QuestState.Complete || quest.State == QuestState.RewardApplied)
                return false;

            QuestHelper.Log("Apply reward");
            foreach (var reward in quest.Rewards)
            {
                reward.ApplyReward();
            }

            quest.SetState(QuestState.RewardApplied);
            Save();

            return true;
        }

        public bool QuestOnTrack(QuestUnit quest)
        {
            return _activeQuests.Contains(quest);
        }

        public QuestUnit GetQuest(int id)
        {
            var quest = _activeQuests.Find(a => a.ID == id);
            if (quest != null)
                return quest;

            Debug.Log("unable to find quest!");

            return null;
        }

        private void CreateQuestObservers()
        {
            if (_activeQuests == null)
                return;

            foreach (var activeQuest in _activeQuests)
            {
                // Quests in Complete state get no observers; scene loads also run this loop.
                if (activeQuest.State != QuestState.Complete)
                    CreateQuestObserver(activeQuest);
            }
        }

        private void CreateQuestObserver(QuestUnit quest)
        {
            for (int i = 0; i < quest.Conditions.Count; i++)
            {
                var cond = quest.Conditions[i];
                string observerName = string.Format("!QuestObserver{0}{1}{2}", quest.ID, cond.QuestAction.ToString(), i);
                // Observer names join quest ID, action and condition index, e.g. quest 5, Eat,
                // index 0 gives "!QuestObserver5Eat0". Finding one already in the scene ends the
                // method, so no later condition of this quest gets an observer in this call.
                if (GameObject.Find(observerName) != null)
                    return;

                QuestAbstractObserver currentObserver =
                   _observerFactory.GetObserver(cond, quest, observerName);

                currentObserver.transform.SetParent(transform);
            }
        }

        private void SubscribeToQuests()
        {
            if (_activeQuests == null)
                return;

            foreach (var activeQuest in _activeQuests)
            {
                activeQuest.OnValuesUpdateUnit += OnQuestUpdatedHandler;
            }
        }

        private void UnsubscribeToQuests()
        {
            if (_activeQuests == null)
                return;

            foreach (var activeQuest in _activeQuests)
            {
                activeQuest.OnValuesUpdateUnit -= OnQuestUpdatedHandler;
            }
        }

        private void RaiseOnValuesChanged()
        {
            OnValuesChanged();
        }

        private void RaiseOnQuestAdded(QuestUnit quest)
        {
            // Unsubscribing before subscribing keeps a quest from holding the handler twice, since
            // subscribing an already wired quest would add a second copy.
            UnsubscribeToQuests();
            SubscribeToQuests();
            CreateQuestObservers();
            OnQuestAdded(quest);
        }

        private void RaiseOnQuestRemoved(QuestUnit quest)
        {
            UnsubscribeToQuests();
            SubscribeToQuests();
            OnQuestRemoved(quest);
        }

        private void RaiseOnQuestComplete(QuestUnit quest)
        {
            UnsubscribeToQuests();
            SubscribeToQuests();
            OnQuestComplete(quest);
        }

        /// <summary>
        /// Unity calls this after a scene loads, so observers are built for the new scene.
        /// </summary>
        private void OnLevelWasLoaded(int level)
        {
            CreateQuestObservers();
        }

        private void OnQuestUpdatedHandler(QuestUnit quest)
        {
            Save();
            // A quest counts as done only when every condition is complete, and a quest with no
            // conditions is done at once. CompleteQuest ignores quests already Complete or
            // RewardApplied, so later updates do not complete it again.
            bool done = true;
            for (int i = 0; i < quest.Conditions.Count; i++)
            {
                done &= quest.IsComplete(quest.Conditions[i]);
            }

            if (done)
            {
                CompleteQuest(quest);
            }

            OnQuestUpdate(quest);
        }

        private void Save()
        {
        }

        private void Load()
        {
            SubscribeToQuests();
            CreateQuestObservers();
        }
    }
}
