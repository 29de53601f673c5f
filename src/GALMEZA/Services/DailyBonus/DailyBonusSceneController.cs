/*
 * Loads the "Daily Bonus" scene additively whenever DailyBonusData's show flag is set. It checks
 * once on enable and again on every show-state change.
 */
using GALMEZA.Services.DailyBonus;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GALMEZA.Services.DailyBonus
{
    public class DailyBonusSceneController : MonoBehaviour
    {
        private const string SCENE_NAME = "Daily Bonus";

        private void OnEnable()
        {
            DailyBonusData.OnShowStateChanged += CheckDailyBonusState;
            CheckDailyBonusState();
        }

        private void OnDisable()
        {
            DailyBonusData.OnShowStateChanged -= CheckDailyBonusState;
        }


        private void CheckDailyBonusState()
        {
            if (!DailyBonusData.IsNeedToShow)
                return;

            // Skips loading when the scene is already open, so setting the flag again does not
            // stack a second copy.
            if (!SceneManager.GetSceneByName(SCENE_NAME).isLoaded)
            {
                SceneManager.LoadScene(SCENE_NAME, LoadSceneMode.Additive);
            }
        }

    }
}
