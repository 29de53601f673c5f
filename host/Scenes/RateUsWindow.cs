// The rate-us window: yes opens the store page, no and later close it (RateUsUIController keeps the answer).
using GameUI.RateUs;
using UnityEngine;
using static Inspector;

public static partial class SceneSetups
{
    [Scene("RateUsWindow")]
    static void RateUsWindowScene()
    {
        var canvas = Add<Canvas>("RateUsCanvas");
        var view = canvas.gameObject.AddComponent<RateUsUIView>();
        Btn("RateUsYes", canvas, view.Btn_Yes);
        Btn("RateUsNo", canvas, view.Btn_No);
        Btn("RateUsLater", canvas, view.Btn_Later);
    }
}
