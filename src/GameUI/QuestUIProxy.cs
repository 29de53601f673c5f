/*
 * Turns the quest window root on or off on request.
 */
using UnityEngine;

namespace GameUI
{
    public class QuestUIProxy : MonoBehaviour
    {
        [SerializeField]
        private GameObject _questRoot;

        public void SetWindowState(bool isActive)
        {
            _questRoot.SetActive(isActive);
        }
    }
}
