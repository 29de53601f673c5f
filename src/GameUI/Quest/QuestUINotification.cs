/*
 * Shows a tip and lights a marker image whenever the game manager reports a quest completed, added
 * or updated, picking the tip text from the quest's current state. Handlers are attached while the
 * component is enabled and detached on disable, so the static events stop calling it once it is
 * disabled or destroyed.
 */
using UnityEngine;
using Core.QuestSystem;
using UnityEngine.UI;

namespace GameUI.Quest
{
    public class QuestUINotification : MonoBehaviour
    {
        [SerializeField]
        private Image _newInfoImage;

        void OnEnable()
        {
            QuestGameManager.OnQuestComplete += UpdateQuestInfo;
            QuestGameManager.OnQuestAdded += UpdateQuestInfo;
            QuestGameManager.OnQuestUpdate += UpdateQuestInfo;
        }

        void OnDisable()
        {
            QuestGameManager.OnQuestComplete -= UpdateQuestInfo;
            QuestGameManager.OnQuestAdded -= UpdateQuestInfo;
            QuestGameManager.OnQuestUpdate -= UpdateQuestInfo;
        }


        void UpdateQuestInfo(QuestUnit quest)
        {
            switch(quest.State)
            {
                case QuestState.Complete:
                    TipsController.instance.SetTip(Localization.GetQuestNotification("Complete"));
                    break;
                
                case QuestState.New:
                    TipsController.instance.SetTip(Localization.GetQuestNotification("New"));
                    break;
                
                case QuestState.InProgress:
                    TipsController.instance.SetTip(Localization.GetQuestNotification("Update"));
                    break;
            }

            // States without a case show no tip but still light the marker, and a missing image is
            // skipped.
            if (_newInfoImage != null)
            {
                _newInfoImage.enabled = true;
            }
        }

        public void HideBtn()
        {
            // Unlike UpdateQuestInfo, this expects the image to be assigned.
            _newInfoImage.enabled = false;
        }


    }
}
