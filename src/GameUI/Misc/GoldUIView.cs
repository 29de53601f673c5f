/*
 * Keeps a text label showing the Wallet gold amount, listening for changes only while enabled and
 * refreshing at once on enable so changes made while disabled still show.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.Misc
{
    public class GoldUIView : MonoBehaviour
    {
        [SerializeField]
        private Text _label;

        private void OnEnable()
        {
            Wallet.OnGoldChanged += OnGoldChangedHandler;
            OnGoldChangedHandler();
        }

        private void OnDisable()
        {
            Wallet.OnGoldChanged -= OnGoldChangedHandler;
        }

        private void OnGoldChangedHandler()
        {
            _label.text = Wallet.Gold.ToString();
        }
    }
}
