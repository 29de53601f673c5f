/*
 * Holds only while GameWater reports the player underwater, in the named scene, after the tutorial
 * is complete and before this message is complete.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace HelperSystem.Conditions
{
    public class ConditionPlayerUnderwater : AbstractHelperCondition
    {
        private string _sceneName;

        public ConditionPlayerUnderwater(string sceneName)
        {
            _sceneName = sceneName;
            _messageType = HelperMessageType.PlayerUnderwater;
        }

        public override bool IsAvailable()
        {
            // The tutorial check comes first, so the scene and underwater state are not read
            // before the tutorial is finished.
            if (SingletonMonoBehaviour<HelperController>.Instance.IsTutorialComplete())
            {
                if (SceneManager.GetActiveScene().name == _sceneName && !SingletonMonoBehaviour<HelperController>.Instance.IsComplete(GetHelperMessageID()))
                {
                    return GameWater.IsUnderWater;
                }
            }
            return false;
        }
    }
}
