// The new-game comics: slides with typed text bubbles, next/previous/skip buttons and swipes; at the
// end ComicsController starts the new game through its LevelLoader.
using System.Collections.Generic;
using Comics;
using GameUI.Comics;
using GameUI.Misc;
using UnityEngine;
using UnityEngine.UI;
using static Inspector;

public static partial class SceneSetups
{
    [Scene(ComicsScene)]
    static void ComicsScene_()
    {
        var camera = Add<Camera>("ComicsCamera");
        // ComicsControlsListener reads a press's screen point as a world point through this camera: from here
        // (centred, at the distance where a pixel spans a unit) the point maps back onto itself.
        camera.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f,
            -Screen.height / 2f / Mathf.Tan(camera.fieldOfView * Mathf.Deg2Rad / 2f));
        var loader = Add<LevelLoader>("LevelLoader");
        var canvas = Add<Canvas>("ComicsCanvas");

        var view = canvas.gameObject.AddComponent<ComicsUIView>();
        var slide = Add<Image>("Slide", canvas);
        var typers = new List<ComicsUITextContainer>();
        foreach (ComicsElementPositionType position in System.Enum.GetValues(typeof(ComicsElementPositionType)))
        {
            var bubble = Add<Image>("Bubble" + position, canvas);
            var text = Label("Text", bubble.transform);
            var typer = bubble.gameObject.AddComponent<TextUITyper>().Set("_messageLabel", text);
            var fader = bubble.gameObject.AddComponent<AutoUIFader>().Set("_targetViews", new Graphic[] { bubble, text }).Set("_fadeTime", 0.5f);
            typers.Add(new ComicsUITextContainer { PositionType = position, Typer = typer, fadedElements = new[] { fader } });
            bubble.gameObject.SetActive(false);
        }
        var shadow = Add<Image>("Shadow", canvas);

        var controls = Go("Controls", canvas);
        Btn("Previous", controls.transform, view.Btn_previous);
        Btn("Next", controls.transform, view.Btn_next);
        Btn("Skip", controls.transform, view.Btn_skipAll);
        view.Set("_slide", slide).Set("_shadow", shadow).Set("_typers", typers)
            .Set("_uiElemsToDisableOnComplete", new[] { controls });

        var dot = GameObject.CreatePrefab("PageDot").AddComponent<Toggle>();
        Add<ComicsPageUIController>("Pages", canvas).Set("_dotPrefab", dot);

        var swipes = Add<ComicsControlsListener>("Swipes", canvas).Set("_castCamera", camera).Set("_swipeDelta", 50f);
        swipes.gameObject.AddComponent<ComicsControlsHandler>().Set("_listener", swipes);

        Add<ComicsController>("ComicsController").Set("_levelLoader", loader);
    }
}
