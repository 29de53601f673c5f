// The wipe compensation window CompensationController opens when old saves are found.
using Compensation;
using UnityEngine;
using static Inspector;

public static partial class SceneSetups
{
    [Scene("Wipe Reward")]
    static void WipeRewardScene()
    {
        var canvas = Add<Canvas>("WipeRewardCanvas");
        Label("WipeMessage", canvas);
        var ui = canvas.gameObject.AddComponent<CompensationUIController>();
        Btn("RecieveCompensation", canvas, ui.Btn_RecieveCompensation);
    }
}
