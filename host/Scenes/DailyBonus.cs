// The daily bonus window DailyBonusSceneController opens on top: a week of rewards and the buttons.
using GameUI.DailyBonus;
using UnityEngine;
using UnityEngine.UI;
using static Inspector;

public static partial class SceneSetups
{
    /// <summary>
    /// The week's length: one day view is built for each day, so the views array handed to the
    /// controller holds seven entries.
    /// </summary>
    public const int DailyBonusDays = 7;

    [Scene("Daily Bonus")]
    static void DailyBonusScene()
    {
        var canvas = Add<Canvas>("DailyBonusCanvas");
        var ui = canvas.gameObject.AddComponent<DailyBonusUIController>();
        var views = new DailyBonusContentView[DailyBonusDays];
        for (int i = 0; i < views.Length; i++)
        {
            // Names run from one, so i = 0 gives "Day1" and i = 6 gives "Day7".
            var view = Add<DailyBonusContentView>("Day" + (i + 1), canvas);
            // Set returns the view itself, so the calls chain; a field name not found on the view
            // or its bases throws MissingFieldException.
            views[i] = view.Set("_recievedBG", Go("Recieved", view).gameObject)
                .Set("_recievedConfirmImage", Add<Image>("Check", view).gameObject)
                .Set("_costLabel", Label("Cost", view)).Set("_titleLabel", Label("Title", view));
        }
        // The array is handed over only once every day view is filled.
        ui.Set("_views", views).Set("_coinsLabel", Label("Coins", canvas));
        Btn("DailyRecieve", canvas, ui.Btn_recieve);
        Btn("DailyClose", canvas, ui.Btn_close);
        Btn("DailyStore", canvas, ui.Btn_openStore);
    }
}
