/*
 * Same scene rules as phase 1, but it also requires the TutorialPhase1 message to be complete, so
 * phase 2 never becomes available before phase 1 finishes. It further needs the TutorialPhase2
 * event and its own message incomplete.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace HelperSystem.Conditions
{
    public class ConditionTutorialPhase2 : AbstractHelperCondition
    {
        private const string GAME_SCENE_NAME = "GameScene";
        private const string CUTSCENE_TEMP = "NewGameCutscene";


        public ConditionTutorialPhase2()
        {
            _messageType = HelperMessageType.TutorialPhase2;
        }

        public override bool IsAvailable()
        {
            return (SceneManager.GetActiveScene().name == GAME_SCENE_NAME || SceneManager.GetActiveScene().name == CUTSCENE_TEMP) && SingletonMonoBehaviour<HelperController>.Instance.IsComplete(HelperMessageType.TutorialPhase1) && !SingletonMonoBehaviour<HelperController>.Instance.IsComplete(GetHelperMessageID()) && SingletonMonoBehaviour<HelperController>.Instance.EventListener.IsRecieved(HelperEventType.TutorialPhase2);
        }
    }
}
