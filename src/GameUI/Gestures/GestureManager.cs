/*
 * Drives a hand animation that demonstrates a swipe or tap: StartGesture shows this object and its
 * hand, then sets the animator's ActionID integer to the gesture and raises the UseAction bool,
 * which enabling or disabling the component clears again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.Gestures
{
    public class GestureManager : MonoBehaviour
    {
        /// <summary>
        /// Values are cast to int and sent as ActionID, so their order matters: Tap is 6,
        /// SlideVerticalBoth is 3.
        /// </summary>
        public enum GestureType
        {
			SlideHorizontalBoth = 0,
			SlideHorizontalLeft,
            SlideHorizontalRight,
			SlideVerticalBoth,
			SlideVerticalUp,
			SlideVerticalDown,
			Tap
        }

        const string BOOL_ACTION = "UseAction";
        const string ACTION_ID = "ActionID";

        [SerializeField]
        GameObject _hand;
        [SerializeField]
        GameObject _highLight;
        [SerializeField]
        Animator _handAnimator;

        public void OnEnable()
        {
            _handAnimator.SetBool(BOOL_ACTION, false);
        }

        void OnDisable()
        {
            _handAnimator.SetBool(BOOL_ACTION, false);
        }

        public void StartGesture(GestureType gesture)
        {
            gameObject.SetActive(true);
            SetActiveAll(false);
            _hand.SetActive(true);
            SetAnimation(gesture);
        }

        void SetAnimation(GestureType gesture)
        {
            _handAnimator.SetInteger(ACTION_ID, (int)gesture);
            _handAnimator.SetBool(BOOL_ACTION, true);
        }

        public void SetActiveAll(bool state)
        {
            _hand.SetActive(state);
        }
    }
}
