// The scenes the game loads by name. Scene files are not written: each scene is one method that creates
// the GameObjects and components it holds and sets the Inspector fields that the code reads.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using static Inspector;

/// <summary>Marks a static method of SceneSetups as the setup of the named scene.</summary>
[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public sealed class SceneAttribute : Attribute
{
    public readonly string Name;
    public SceneAttribute(string name) { Name = name; }
}

public static partial class SceneSetups
{
    /// <summary>Registers every [Scene] method (in the order of the build's scene list: ContentManager first).</summary>
    public static void RegisterAll()
    {
        var scenes = typeof(SceneSetups).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
            .SelectMany(m => m.GetCustomAttributes<SceneAttribute>().Select(a => new { a.Name, Method = m }))
            .OrderBy(s => s.Name == "ContentManager" ? 0 : 1);
        foreach (var scene in scenes)
        {
            var method = scene.Method;
            var name = scene.Name;
            SceneManager.Register(name, () => method.Invoke(null, method.GetParameters().Length == 0 ? null : new object[] { name }));
        }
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

    [Scene("ContentManager")]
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
        // What waits for ContentManager.OnBundlesLoaded: the hints (they stay from here on) and the promo banner.
        Add<HelperSystem.HelperController>("HelperController");
        Add<GALMEZA.Banners.BannerController>("BannerController");
        // The services that live for the whole run (loaded once, kept across scenes).
        Add<Advertise.AdvertiseService>("AdvertiseService");
        var inApp = Go("InAppListener");
        inApp.AddComponent<GALMEZA.Billing.Verification.BillingVerificator>();
        inApp.AddComponent<InAppListener>();
        Add<CloudServicesManager>("CloudServicesManager");
        Add<NetworkController>("NetworkController");
        Add<Rating.RatingController>("RatingController");
        Add<Compensation.CompensationController>("CompensationController");
    }
}
