// The hint overlay (loaded additively by HelperController): the views by screen position, the highlight hole,
// the solid backdrop and the gesture hand.
using System.Collections.Generic;
using GameUI.Gestures;
using GameUI.Helper;
using UnityEngine;
using UnityEngine.UI;
using static Inspector;

public static partial class SceneSetups
{
    /// <summary>
    /// Builds the hint overlay's canvas and its controller, then wires every view, backdrop and
    /// gesture object created below into that controller in one final chain.
    /// </summary>
    [Scene("Message Helper")]
    static void MessageHelper()
    {
        var canvas = Add<Canvas>("HelperCanvas");
        canvas.gameObject.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1920f, 1080f);
        var ui = canvas.gameObject.AddComponent<HelperUIController>();

        var views = new List<ViewContainer>();
        // One view is built for each of the three listed positions and stored in a ViewContainer
        // paired with its HelperUIPositionType; each view gets a helper-state block, a message
        // label and a Close button calling its own Btn_close.
        foreach (var position in new[] { HelperUIPositionType.TopCenter, HelperUIPositionType.BottomLeft, HelperUIPositionType.TopLeft })
        {
            var view = Add<HelperUIView>("View" + position, canvas);
            view.Set("_helperStateBlock", Go("HelperBlock", view)).Set("_messageLabel", Label("Message", view));
            Btn("Close", view, view.Btn_close);
            views.Add(new ViewContainer { PositionType = position, View = view });
        }

        var gestureRoot = Go("GestureRoot", canvas);
        var gestures = Add<GestureManager>("Gestures", gestureRoot.transform);
        // The hand and highlight objects are children of the gesture manager, while the hand
        // Animator is added to the manager's own object.
        gestures.Set("_hand", Go("Hand", gestures)).Set("_highLight", Go("HighLight", gestures))
            .Set("_handAnimator", gestures.gameObject.AddComponent<Animator>());

        // Runs last because it hands the controller the view list, the highlight rect, the solid
        // backdrop, the canvas, the parent for external UI and the gesture root and manager, all
        // of which must exist first.
        ui.Set("_views", views).Set("_highlight_bg", Add<RectTransform>("Highlight", canvas)).Set("_solid_bg", Go("Solid", canvas))
            .Set("_canvas", canvas).Set("_parentForExternalUI", Go("External", canvas).transform)
            .Set("_gestureRoot", gestureRoot).Set("_gestureManager", gestures);
    }
}
