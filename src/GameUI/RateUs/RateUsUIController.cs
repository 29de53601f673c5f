/*
 * Decides when the rate prompt may appear, and opens or closes it through InterfaceController. It
 * is a lazily created singleton. The user's answer is stored in PlayerPrefs, and an eight-minute
 * cooldown restarts each time the game scene loads or the user picks Later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GameUI.RateUs
{
    public sealed class RateUsUIController
    {
        private const string SCENE_NAME = "RateUsWindow";
        private const string WINDOW_STATE = "RateUsWindowState";
        private const double COOLDOWN_TIME = 8d;
        private const string GAME_SCENE_NAME = "GameScene";
        private System.DateTime _colldownTime;
        private static RateUsUIController _instance;

        private int _rateUsPanelID = 9;
        private int _gamePanelID = 1;

        private RateUsUIController()
        {
            if (SceneManager.GetActiveScene().name == GAME_SCENE_NAME)
            {
                UpdateCooldown();
                // Backdates the cooldown to the level load: created 120 seconds after loading, the
                // prompt unlocks 8 minutes after the load rather than 8 minutes from now.
                _colldownTime = _colldownTime.AddSeconds(-(int)Time.timeSinceLevelLoad);
            }

            SceneManager.sceneLoaded += OnSceneLoadedHandler;
        }

        public static RateUsUIController Instance { get { return _instance ?? (_instance = new RateUsUIController()); } }

        /// <summary>
        /// Yes and No block the prompt for good, None and Later allow it once the cooldown has
        /// passed, and any other value gives false.
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                var result = false;

                switch (_windowState)
                {
                    case RateUsState.No:
                        result = false;
                        break;
                    case RateUsState.Yes:
                        result = false;
                        break;
                    case RateUsState.None:
                    case RateUsState.Later:
                        result = System.DateTime.Compare(System.DateTime.UtcNow, _colldownTime) > 0;
                        break;
                    default:
                        break;
                }

                return result;
            }
        }

        private RateUsState _windowState
        {
            get
            {
                // An unset key reads as 0.
                return (RateUsState)PlayerPrefs.GetInt(WINDOW_STATE, 0);
            }

            set
            {
                PlayerPrefs.SetInt(WINDOW_STATE, (int)value);
            }
        }

        private void OnSceneLoadedHandler(Scene scene, LoadSceneMode loadMode)
        {
            if (scene.name == GAME_SCENE_NAME)
            {
                UpdateCooldown();
            }
        }

        public void Show()
        {
            if (IsAvailable)
                InterfaceController.Instance.SetActivePanel(_rateUsPanelID);
        }

        public void Hide()
        {
            InterfaceController.Instance.SetActivePanel(_gamePanelID);
        }

        public void SetState(RateUsState state)
        {
            _windowState = state;
        }

        public void UpdateCooldown()
        {
            _colldownTime = System.DateTime.UtcNow.AddMinutes(COOLDOWN_TIME);
        }
    }
}
