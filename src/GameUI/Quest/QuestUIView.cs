/*
 * Draws one row of the quest list: the localized title, the progress on each slider, and a group
 * of objects chosen by quest state. SetQuest binds the row and subscribes to the quest's updates;
 * the subscription is dropped on disable and made again on enable. A button on the row sends its
 * quest to the shared info panel.
 */
using Core.QuestSystem;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace GameUI.Quest
{
    public class QuestUIView : MonoBehaviour
    {
        [SerializeField]
        private Text _headerLabel;
        [SerializeField]
        private Slider[] _progressBars;

        [SerializeField]
        private List<StateContainer> _states;
        private StateContainer _currentState;

        /// <summary>
        /// Objects shown for one QuestState; _states holds one of these groups per state.
        /// </summary>
        [Serializable]
        internal class StateContainer
        {
            public QuestState CurrentState;
            [SerializeField]
            private GameObject[] _activeObjects;

            public void SetActive(bool isActive)
            {
                foreach (var item in _activeObjects)
                    item.SetActive(isActive);
            }
        }

        public QuestUnit TrackedQuest { get; private set; }

        [Inject]
        private QuestUIInfo _infoView;

        public void SetQuest(QuestUnit quest)
        {
            TrackedQuest = quest;
            TrackedQuest.OnValuesUpdate += OnQuestUpdate;
            UpdateView();
        }

        private void OnQuestUpdate()
        {
            UpdateView();
        }

        private void OnEnable()
        {
            if (TrackedQuest != null)
            {
                TrackedQuest.OnValuesUpdate += OnQuestUpdate;
                UpdateView();
            }
        }

        private void OnDisable()
        {
            if (TrackedQuest != null)
            {
                TrackedQuest.OnValuesUpdate -= OnQuestUpdate;
            }
        }

        private void UpdateView()
        {
            _headerLabel.text = Localization.GetValueWithinCategory(TrackedQuest.GetTitle());

            foreach (Slider slider in _progressBars)
            {
                slider.value = TrackedQuest.GetProgress();
            }

            SetState(TrackedQuest.State);
        }

        /// <summary>
        /// Hides the previous group and shows the first one whose state matches; with no match,
        /// none is shown.
        /// </summary>
        private void SetState(QuestState state)
        {
            if (_currentState != null) { _currentState.SetActive(false); }
            _currentState = _states.Find(s => s.CurrentState == state);
            if (_currentState != null) { _currentState.SetActive(true); }
        }

        public void BtnShowInfo()
        {
            _infoView.ShowInfo(TrackedQuest);
        }
    }
}
