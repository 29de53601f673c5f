// The leaderboard window: a toggle a category, rows of scores and the player's own row.
using GameUI.Rating;
using UnityEngine;
using UnityEngine.UI;
using static Inspector;

public static partial class SceneSetups
{
    public const int RatingRows = 10;

    [Scene("Rating")]
    static void RatingScene()
    {
        var canvas = Add<Canvas>("RatingCanvas");
        var ui = canvas.gameObject.AddComponent<RatingUIController>();
        var group = Add<ToggleGroup>("Categories", canvas);
        // Each category toggle joins the shared group, and any change in its value calls its
        // loader with that toggle, whether it is turning on or off.
        Toggle Category(string name, System.Action<Toggle> load)
        {
            var toggle = Add<Toggle>(name, group);
            toggle.group = group;
            toggle.onValueChanged.AddListener(_ => load(toggle));
            return toggle;
        }
        // The Vip toggle is kept so it can be passed below as the initial active toggle.
        var vip = Category("Vip", ui.LoadRatingVip);
        Category("Survival", ui.LoadRatingSurvival);
        Category("Resource", ui.LoadRatingResource);
        Category("Hunters", ui.LoadRatingHunters);

        var content = Go("Content", canvas);
        RatingContentView Row(string name, Component parent)
        {
            var row = Add<RatingContentView>(name, parent);
            row.playerNum = Label("Num", row); row.playerLvl = Label("Level", row);
            row.playerName = Label("Name", row); row.playerRatingValue = Label("Value", row);
            row.background = row.gameObject.AddComponent<Image>();
            // Every row, including the player's own, starts inactive.
            row.gameObject.SetActive(false);
            return row;
        }
        // With RatingRows at 10, this builds Row0 through Row9, all under Content.
        var rows = new RatingContentView[RatingRows];
        for (int i = 0; i < rows.Length; i++) rows[i] = Row("Row" + i, content.transform);

        // Hands the built objects to the controller, one field name per object. PlayerRow is built
        // with the same Row helper but is parented to the canvas rather than to Content, so it
        // stays outside the list of views.
        ui.Set("_categoriesToggleGroup", group).Set("_initialActiveToggle", vip).Set("_contentRoot", content.transform)
            .Set("_views", rows).Set("_playerView", Row("PlayerRow", canvas)).Set("_canvasRoot", canvas.gameObject)
            .Set("_myColor", Color.yellow)
            .Set("_loadingIndication", Go("Loading", canvas).gameObject).Set("_failedToRecieveLabel", Label("Failed", canvas).gameObject)
            .Set("scoreText", Label("ScoreTitle", canvas));
        Btn("RatingClose", canvas, ui.CloseWindow);
    }
}
