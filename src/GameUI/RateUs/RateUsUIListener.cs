/*
 * Forwards a Show request from a scene object to the RateUs singleton.
 */
using UnityEngine;

namespace GameUI.RateUs
{
    public class RateUsUIListener : MonoBehaviour
    {
        public void Show()
        {
            RateUsUIController.Instance.Show();
        }
    }
}
