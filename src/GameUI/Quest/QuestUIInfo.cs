/*
 * Shows the details of one quest in a panel: title, description, condition progress, rewards and a
 * claim button. ShowInfo swaps the tracked quest and moves the OnValuesUpdate subscription to it,
 * and the panel redraws on every update. Disabling drops the subscription; enabling calls ShowInfo
 * again, which subscribes anew. A null quest switches to the disabled content and draws nothing.
 */
using Core.QuestSystem;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace GameUI.Quest
{
    public class QuestUIInfo : MonoBehaviour
    {
        [Inject]
        private QuestGameManager _questManager;

        [SerializeField]
        private Transform _rewardRoot;
        [SerializeField]
        private GameObject _rewardPrefab;
        [SerializeField]
        private QuestInfoSlot[] _rewardSlots;

        [SerializeField]
        private Transform _conditionRoot;
        [SerializeField]
        private GameObject _conditionPrefab;
        [SerializeField]
        private QuestInfoSlot[] _conditionSlots;

        [SerializeField]
        private Text _questInfo;
        [SerializeField]
        private Text _questName;

        public QuestUnit Quest { get { return _quest; } }
        private QuestUnit _quest;

        [SerializeField]
        private GameObject _enabledContent;
        [SerializeField]
        private GameObject _disabledContent;

        [SerializeField]
        private Button _rewardButton;

        private void Awake()
        {
            SetView(_quest != null);
        }

        private void OnEnable()
        {
            if (_quest != null)
            {
                ShowInfo(_quest);
            }
        }

        private void OnDisable()
        {
            if (_quest != null)
            {
                _quest.OnValuesUpdate -= OnQuestUpdate;
            }
        }

        /// <summary>
        /// Unsubscribes from the old quest before storing the new one; with null it returns before
        /// UpdateInfo, which reads the quest.
        /// </summary>
        public void ShowInfo(QuestUnit quest)
        {
            if (_quest != null)
            {
                _quest.OnValuesUpdate -= OnQuestUpdate;
            }

            _quest = quest;

            SetView(_quest != null);

            if (_quest != null) { _quest.OnValuesUpdate += OnQuestUpdate; }
            else { return; }

            UpdateInfo();
        }

        private void UpdateInfo()
        {
            // The claim button reacts only once the quest is Complete.
            _rewardButton.interactable = _quest.State == QuestState.Complete;

            // Slots match conditions by index; slots past the end or with a null condition are
            // hidden.
            for (int i = 0; i < _conditionSlots.Length; i++)
            {
                if (i < _quest.Conditions.Count && _quest.Conditions[i] != null)
                {
                    _conditionSlots[i].InitializeSlot(_quest.Conditions[i].GetProgress(), _quest.Conditions[i].GetSpriteName());
                    _conditionSlots[i].gameObject.SetActive(true);
                }
                else
                {
                    _conditionSlots[i].gameObject.SetActive(false);
                }
            }


            // Rewards of type "Quest" are hidden in place rather than shifted up: rewards A,
            // Quest, B over three slots show slots 0 and 2 and hide slot 1.
            for (int i = 0; i < _rewardSlots.Length; i++)
            {
                if (i < _quest.Rewards.Count && _quest.Rewards[i] != null && _quest.Rewards[i].RewardType != "Quest")
                {
                    _rewardSlots[i].InitializeSlot(_quest.Rewards[i].GetInfo(), _quest.Rewards[i].GetSprite());
                    _rewardSlots[i].gameObject.SetActive(true);
                }
                else
                {
                    _rewardSlots[i].gameObject.SetActive(false);
                }
            }

            _questName.text = Localization.GetValueWithinCategory(_quest.GetTitle());
            _questInfo.text = Localization.GetValueWithinCategory(_quest.GetPhrase());
        }

        private void SetView(bool isActive)
        {
            _enabledContent.SetActive(isActive);
            _disabledContent.SetActive(!isActive);
        }

        private void OnQuestUpdate()
        {
            UpdateInfo();
        }

        /// <summary>
        /// Applies the reward before removing the quest; the quest state is not checked here, only
        /// through the button's interactable flag.
        /// </summary>
        public void BtnApplyReward()
        {
            if (_quest == null) return;

            _questManager.ApplyReward(_quest);
            _questManager.RemoveQuest(_quest);
        }
    }
}
