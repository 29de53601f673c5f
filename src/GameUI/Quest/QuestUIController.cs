/*
 * Keeps the quest window's list of pooled QuestUIView rows in step with the quests of the selected
 * tab, and keeps the shared info panel pointing at a quest from that tab. Construct, called by
 * injection, registers one collection per tab and selects the active tab; OnEnable needs that
 * collection already set. Quest added and removed events, heard only while enabled, trigger
 * UpdateQuestViews. It creates rows for new quests and returns to the pool the rows whose quest
 * has left the collection.
 */
using Core.QuestSystem;
using System.Collections.Generic;
using System.Linq;
using Zenject;

namespace GameUI.Quest
{
    using UnityEngine;
    public class QuestUIController : MonoBehaviour
    {
        public class Pool : MonoMemoryPool<QuestUIView> { }

        private DiContainer _container;
        private Pool _pool;
        private QuestGameManager _questManager;
        private QuestTracker _tracker;

        [SerializeField]
        private Transform _questViewsContent;

        private QuestUIInfo _infoView;

        private IQuestCollection _activeCollection;

        /// <summary>
        /// Scratch list of IDs to remove, reused and cleared by each update.
        /// </summary>
        private List<int> _removeIDList = new List<int>(30);

        /// <summary>
        /// Rows keyed by quest ID, with at most one row per ID.
        /// </summary>
        private Dictionary<int, QuestUIView> _createdViews = new Dictionary<int, QuestUIView>();
        private Dictionary<TabType, IQuestCollection> _contentTypes = new Dictionary<TabType, IQuestCollection>();

        [Inject]
        private void Construct(DiContainer container, Pool pool, QuestGameManager questManager, QuestUIInfo infoView, QuestTracker tracker)
        {
            _container = container;
            _pool = pool;
            _questManager = questManager;
            _infoView = infoView;
            _tracker = tracker;

            _contentTypes.Add(TabType.Active, new ActiveQuestCollection(questManager));
            _contentTypes.Add(TabType.Completed, new CompletedQuestCollection(tracker));

            SetContent(TabType.Active);
        }

        private void OnEnable()
        {
            QuestGameManager.OnQuestAdded += OnQuestAddedHandler;
            QuestGameManager.OnQuestRemoved += OnQuestRemovedHandler;
            UpdateQuestViews();
        }

        private void OnDisable()
        {
            QuestGameManager.OnQuestRemoved -= OnQuestRemovedHandler;
            QuestGameManager.OnQuestAdded -= OnQuestAddedHandler;
        }

        private void UpdateQuestViews()
        {
            var collection = _activeCollection.GetCollection();

            foreach (QuestUnit quest in collection)
            {
                // If the info panel shows nothing, the first quest of the collection fills it.
                if (_infoView.Quest == null)
                {
                    _infoView.ShowInfo(quest);
                }

                if (!_createdViews.ContainsKey(quest.ID))
                {
                    CreateQuestView(quest);
                }
            }

            // Stale IDs are gathered first and removed after the loop, because removing from a
            // dictionary while enumerating it throws.
            foreach (var item in _createdViews)
            {
                if (!collection.Contains(item.Value.TrackedQuest))
                {
                    _removeIDList.Add(item.Key);
                }
            }

            foreach (var item in _removeIDList)
            {
                RemoveView(item);
            }

            _removeIDList.Clear();
        }

        private void CreateQuestView(QuestUnit quest)
        {
            QuestUIView view = _pool.Spawn();
            view.SetQuest(quest);

            view.transform.SetParent(_questViewsContent);
            view.transform.localScale = Vector3.one;

            view.gameObject.SetActive(true);

            _createdViews.Add(quest.ID, view);
        }

        private void RemoveView(int id)
        {
            if (_createdViews.ContainsKey(id))
            {
                _pool.Despawn(_createdViews[id]);
                _createdViews.Remove(id);
            }
        }

        /// <summary>
        /// The list is refreshed first, so a removed quest shown in the panel is replaced by the
        /// first remaining quest, or by the empty view.
        /// </summary>
        private void OnQuestRemovedHandler(QuestUnit quest)
        {
            UpdateQuestViews();

            if (_infoView.Quest == quest)
            {
                SetDefaultQuestInfo();
            }
        }

        private void SetDefaultQuestInfo()
        {
            List<QuestUnit> collection = _activeCollection.GetCollection();

            if (collection.IsNullOrEmpty())
            {
                _infoView.ShowInfo(null);
                return;
            }

            QuestUnit activeQuest = collection.First();

            if (activeQuest != null)
            {
                _infoView.ShowInfo(activeQuest);
            }
        }

        private void OnQuestAddedHandler(QuestUnit quest)
        {
            UpdateQuestViews();
        }

        /// <summary>
        /// Switching tab drops rows for quests not in the new tab's collection and shows that tab's
        /// first quest in the panel.
        /// </summary>
        public void SetContent(TabType type)
        {
            _activeCollection = _contentTypes[type];

            SetDefaultQuestInfo();
            UpdateQuestViews();
        }

        /// <summary>
        /// Int overload for UI events; the value is cast straight to TabType.
        /// </summary>
        public void SetContent(int id)
        {
            SetContent((TabType)id);
        }
    }
}
