/*
 * Available in either the game scene or the new-game cutscene scene, once the TutorialPhase1 event
 * has been received and while the TutorialPhase1 message is not yet complete.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace HelperSystem.Conditions
{
    public class ConditionTutorialPhase1 : AbstractHelperCondition
    {
        private const string GAME_SCENE_NAME = "GameScene";
        private const string CUTSCENE_TEMP = "NewGameCutscene";

        public ConditionTutorialPhase1()
        {
            _messageType = HelperMessageType.TutorialPhase1;
        }

        public override bool IsAvailable()
        {
            // Both scene names are accepted, so this step can start during the cutscene.
            return (SceneManager.GetActiveScene().name == GAME_SCENE_NAME || SceneManager.GetActiveScene().name == CUTSCENE_TEMP) && !SingletonMonoBehaviour<HelperController>.Instance.IsComplete(GetHelperMessageID()) && SingletonMonoBehaviour<HelperController>.Instance.EventListener.IsRecieved(HelperEventType.TutorialPhase1);
        }
    }
}
