// The scenes the game loads by name. Scene files are not written: each scene is one method that creates
// the GameObjects and components it holds and sets the Inspector fields that the code reads.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using static Inspector;

public static partial class SceneSetups
{
    public static void RegisterAll()
    {
        SceneManager.Register("ContentManager", ContentManagerScene);
    }

    /// <summary>A text on a canvas.</summary>
    public static Text Label(string name, Component parent) { return Add<Text>(name, parent); }

    /// <summary>A button whose click runs the listener, as its Inspector entry would.</summary>
    public static Button Btn(string name, Component parent, UnityEngine.Events.UnityAction onClick = null)
    {
        var button = Add<Button>(name, parent);
        button.gameObject.AddComponent<Image>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    static void ContentManagerScene()
    {
        var canvas = Add<Canvas>("ContentCanvas");
        var panel = Go("Panel", canvas);
        var indicator = new ContentDownloadIndicator()
            .Set("panel", panel).Set("canvas", canvas)
            .Set("Title", Label("Title", panel.transform)).Set("Message", Label("Message", panel.transform))
            .Set("retry", Go("Retry", panel.transform)).Set("playOffline", Go("PlayOffline", panel.transform))
            .Set("play", Go("Play", panel.transform))
            .Set("panelAnimator", panel.AddComponent<Animator>())
            .Set("progresImage", Add<Image>("Progress", panel.transform)).Set("_sizeText", Label("Size", panel.transform));
        Add<ContentManager>("ContentManager").indicatior = indicator;
        Add<Verify>("Verify");
        Add<Localization>("Localization");
    }
}
