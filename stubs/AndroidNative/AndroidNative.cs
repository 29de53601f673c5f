// Stand-in for Stan's Assets' Android Native UI calls (device not present): toasts, dialogs, the status bar and store links go to the log and are kept for tests.
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;

public class AndroidNotificationManager : Singleton<AndroidNotificationManager>
{
    /// <summary>Every toast shown, oldest first.</summary>
    public static readonly List<string> ShownToasts = new List<string>();

    public void ShowToastNotification(string text)
    {
        ShownToasts.Add(text);
        Debug.Log("[Toast] " + text);
    }
}

public class AndroidMessage
{
    /// <summary>Every message dialog created, oldest first.</summary>
    public static readonly List<AndroidMessage> Shown = new List<AndroidMessage>();

    public string title;
    public string message;

    public static AndroidMessage Create(string title, string message)
    {
        var m = new AndroidMessage { title = title, message = message };
        Shown.Add(m);
        Debug.Log("[AndroidMessage] " + title + ": " + message);
        return m;
    }
}

public static class AndroidNativeUtility
{
    /// <summary>The last store page asked to open (null if none).</summary>
    public static string LastOpenedUrl;

    public static void OpenAppRatingPage(string url)
    {
        LastOpenedUrl = url;
        Debug.Log("[AndroidNative] open rating page " + url);
    }
}

public static class SA_StatusBar
{
    static string _text = string.Empty;

    public static string text
    {
        get { return _text; }
        set { _text = value; Debug.Log("[StatusBar] " + value); }
    }
}

public static class SA_TextureExtensions
{
    public static Sprite ToSprite(this Texture2D texture)
    {
        if (texture == null) return null;
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
