// The error dialog scene that ErrorDialog.Instance loads on top when no dialog is open.
using UnityEngine;
using UnityEngine.UI;
using static Inspector;

public static partial class SceneSetups
{
    [Scene("ErrorScene")]
    static void ErrorScene()
    {
        var canvas = Add<Canvas>("ErrorCanvas");
        var dialog = canvas.gameObject.AddComponent<ErrorDialog>();
        var panel = Go("ErrorPanel", canvas);
        // Only the store button gets a listener here; the action and close buttons are handed over
        // as bare GameObjects.
        dialog.Set("errorText", Label("ErrorText", panel.transform)).Set("panel", panel)
            .Set("ActionButton", Btn("ErrorAction", panel.transform).gameObject)
            .Set("CloseButton", Btn("ErrorClose", panel.transform).gameObject)
            .Set("StoreButton", Btn("ErrorStore", panel.transform, dialog.Btn_visitStore).gameObject);
        // The panel is hidden last, after its children are built; while it is hidden, Boot.Press
        // finds none of its buttons, since they are not active in the hierarchy.
        panel.SetActive(false);
    }
}
