/*
 * Adds to the basic checks that CraftManager can craft the tracked item and is not already
 * crafting. The item's enum name is turned into an id through BalanceManager.NameToId.
 */
using GameItems;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace HelperSystem.Conditions
{
    public class ConditionCanCraftItem : ConditionBasic
    {
        private AllItems _trackedItem;

        public ConditionCanCraftItem(HelperMessageType message, string sceneName, AllItems item, HelperEventType eventType, bool checkTutorialForComplete = true)
            : base(message, sceneName, eventType, checkTutorialForComplete)
        {
            _trackedItem = item;
        }

        public override bool IsAvailable()
        {
            return base.IsAvailable() && CraftManager.instance.CanCraft(BalanceManager.NameToId(_trackedItem.ToString())) && !CraftManager.instance.IsCrafting;
        }
    }
}
