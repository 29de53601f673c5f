/*
 * Adds to the basic checks that the game canvas is active and the player canvas is not. The null
 * check on InterfaceController.Instance comes first, so the canvases are read only when it exists.
 */
using UnityEngine;

namespace HelperSystem.Conditions
{
    public class ConditionNoInterface : ConditionBasic
    {
        public ConditionNoInterface(HelperMessageType message, string sceneName, HelperEventType eventType, bool checkTutorialForComplete = true)
            : base(message, sceneName, eventType, checkTutorialForComplete)
        {

        }

        public override bool IsAvailable()
        {
            return base.IsAvailable() && InterfaceController.Instance != null && InterfaceController.Instance.gameCanvas.activeInHierarchy && !InterfaceController.Instance.PlayerCanvas.activeInHierarchy;
        }
    }
}
