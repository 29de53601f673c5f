/*
 * One day cell of the daily bonus panel, set up through chained calls that each return the view.
 * The title text comes from the DailyBonus localization category, and the cost becomes the label
 * text. The state shows or hides the received background, and the confirmation image when one is
 * assigned.
 */
using UnityEngine;
using UnityEngine.UI;


namespace GameUI.DailyBonus
{
    public class DailyBonusContentView : MonoBehaviour
    {
        [SerializeField]
        private GameObject _recievedBG;

        [SerializeField]
        private GameObject _recievedConfirmImage;

        [SerializeField]
        private Text _costLabel;

        [SerializeField]
        private Text _titleLabel;

        public DailyBonusContentView SetState(bool isActive)
        {
            _recievedBG.SetActive(isActive);
            if (_recievedConfirmImage != null)
            {
                _recievedConfirmImage.SetActive(isActive);
            }
            return this;
        }

        public DailyBonusContentView SetCost(int cost)
        {
            _costLabel.text = cost.ToString();

            return this;
        }

        public DailyBonusContentView SetTitle(string localizationKey)
        {
            string text = Localization.GetValueWithinCategory("DailyBonus", localizationKey);
            _titleLabel.text = text;
            return this;
        }
    }
}
