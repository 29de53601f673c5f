// GameScene's hint parts besides the tutorial's reporters: the tutorials of the broken axe and of the hungry pet, the
// binder that lifts the HUD control a hint asks for above the hint, and the bag's report of its opening.
using System.Collections.Generic;
using GameItems;
using GameUI.Helper;
using HelperSystem;
using HelperSystem.Tutorials;
using UnityEngine;
using UnityEngine.UI;
using static Inspector;

public static partial class SceneSetups
{
    /// <summary>GameScene's part (called from its setup once the HUD and its controls stand).</summary>
    static void GameHints(InterfaceController ui)
    {
        var hud = ui.panels[1];
        var bag = Find(hud, "Bag").GetComponent<Button>();
        Reporter(bag.gameObject, HelperEventType.OpenInventory);

        // The broken stone axe: craft a new one (open crafting, pick the stone axe, tap Craft). The hungry pet: the bag
        // opens, a food's description is the last step.
        var tutorials = Go("HelperTutorials");
        tutorials.AddComponent<BrokenItemTutorial>().Set("_trackedItems", new List<AllItems> { AllItems.MakeshiftStoneAxe })
            .Set("_messageTypes", new List<HelperMessageType> { HelperMessageType.AxeBreak0, HelperMessageType.AxeBreak1,
                HelperMessageType.AxeBreak2, HelperMessageType.AxeBreak3 })
            .Set("_eventTypes", new List<HelperEventType> { HelperEventType.AxeBreak0, HelperEventType.AxeBreak1,
                HelperEventType.AxeBreak2, HelperEventType.AxeBreak3 });
        tutorials.AddComponent<BeastFeedTutorial>().Set("_inventoryButton", bag)
            .Set("_messageTypes", new List<HelperMessageType> { HelperMessageType.PetHungerLess70part0,
                HelperMessageType.PetHungerLess70part1, HelperMessageType.PetHungerLess70part2 })
            .Set("_eventTypes", new List<HelperEventType> { HelperEventType.PetHungerLess70part0,
                HelperEventType.PetHungerLess70part1, HelperEventType.PetHungerLess70part2 });

        // The HUD control a hint asks for stands above it while the hint shows. The tutorial's steps close their hints
        // themselves (the walk, the look, the Use press); the crafting button closes its own (the next step's slot is
        // found in the crafting tab it opens).
        var stick = Find(hud, "Joystick").gameObject;
        var touchPad = Find(hud, "TouchPad").gameObject;
        Add<HelperUIBinder>("HelperUIBinder").Set("_bindedData", new List<BinderData> {
            Binding(HelperMessageType.TutorialPhase1, false, stick),
            Binding(HelperMessageType.TutorialPhase2, false, touchPad),
            Binding(HelperMessageType.TutorialPhase3, false, ui._playerControls.use),
            Binding(HelperMessageType.AxeBreak1, true, Find(hud, "Crafting").gameObject) });
    }

    static BinderData Binding(HelperMessageType message, bool closesHint, GameObject control)
    {
        return new BinderData { MessageType = message, CanCloseHelperWindow = closesHint, Objects = new List<GameObject> { control } };
    }
}
