/*
 * Available in the game or cutscene scene once the TutorialPhase3 event is received and while its
 * message is not complete. Unlike phase 2, it does not check whether any earlier phase is
 * complete.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace HelperSystem.Conditions
{
    public class ConditionTutorialPhase3 : AbstractHelperCondition
    {
        private const string GAME_SCENE_NAME = "GameScene";
        private const string CUTSCENE_TEMP = "NewGameCutscene";

        public ConditionTutorialPhase3()
        {
            _messageType = HelperMessageType.TutorialPhase3;
        }

        public override bool IsAvailable()
        {
            return (SceneManager.GetActiveScene().name == GAME_SCENE_NAME || SceneManager.GetActiveScene().name == CUTSCENE_TEMP) && !SingletonMonoBehaviour<HelperController>.Instance.IsComplete(GetHelperMessageID()) && SingletonMonoBehaviour<HelperController>.Instance.EventListener.IsRecieved(HelperEventType.TutorialPhase3);
        }
    }
}
