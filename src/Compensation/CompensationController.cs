/*
 * Grants a one-time compensation per device, tracked by an int flag in PlayerPrefs. On Start, if
 * the flag is unset and a save exists, the reward scene is loaded additively. Without a save, the
 * flag is set at once and nothing is shown. RecieveCompensation, triggered from that scene's UI,
 * sets the flag, adds gold and deletes the save.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Compensation
{
    public class CompensationController : SingletonMonoBehaviour<CompensationController>
    {
        private const string PREFS_NAME = "WIPE";
        private const int GOLD_REWARD = 3000;

        /// <summary>
        /// Stored as 1 or 0; a missing key reads as 0, meaning not received.
        /// </summary>
        private bool _isCompensationRecieved
        {
            get { return (PlayerPrefs.GetInt(PREFS_NAME, 0) == 1); }
            set
            {
                PlayerPrefs.SetInt(PREFS_NAME, (value == false ? 0 : 1));
                Save();
            }
        }

        private void Save()
        {
        }

        private void Clear()
        {
            PlayerPrefs.DeleteKey(PREFS_NAME);
        }


        private void Start()
        {
            //DONT USE AWAKE

            if (_isCompensationRecieved)
                return;

            // With no save there is nothing to compensate, so the flag is set and the screen never
            // appears again.
            if (IsConditionsAvailable() == false)
            {
                _isCompensationRecieved = true; 
                return;
            }

            ShowCompensationScreen();
        }

        private void ShowCompensationScreen()
        {
            SceneManager.LoadScene("Wipe Reward", LoadSceneMode.Additive);
        }

        public void RecieveCompensation()
        {
            _isCompensationRecieved = true;
            Wallet.AddCurrency("GOLD", GOLD_REWARD);
            SaveController.DeleteSave();
        }


        private bool IsConditionsAvailable()
        {
            return (SaveController.IsSaveExist());
        }

    }
}
