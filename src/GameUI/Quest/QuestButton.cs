/*
 * Opens the quest window from a button: it finds a QuestUIProxy in the scene, caches it, searches
 * again if the cached one is destroyed, and does nothing if there is none.
 */
using UnityEngine;

namespace GameUI.Quest
{
    public class QuestButton : MonoBehaviour
    {
        private QuestUIProxy _controller;

        private QuestUIProxy GetQuestUIController()
        {
            if (_controller == null)
                _controller = FindObjectOfType<QuestUIProxy>();

            return _controller;
        }

        public void BtnShowUI()
        {
            var tmp = GetQuestUIController();

            if (tmp != null)
                tmp.SetWindowState(true);
        }
    }
}
