using System;
using GALMEZA.Billing.Verification;
using GALMEZA.Patterns;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The game's server list. On Start it reads the settings file in streaming assets, a JSON object
/// with one {"IPAdress", "Port"} object a server and the billing check Timers, and raises
/// OnJsonLoaded with whether it could be read; ContentManager takes its local fallback on false.
/// A missing secondary server falls back to the primary one.
/// </summary>
public class Verify : SingletonMonoBehaviour<Verify>
{
    public const string SETTINGS_FILE = "ServerSettings.json";

    public static event Action<bool> OnJsonLoaded;

    public bool JsonLoaded { get; private set; }

    public VerificationTimers Timers { get; private set; }

    public JsonCollection PrimaryBundleServer { get; private set; }
    public JsonCollection SecondaryBundleServer { get; private set; }
    public JsonCollection PrimaryMultiplayerServer { get; private set; }
    public JsonCollection SecondaryMultiplayerServer { get; private set; }
    public JsonCollection PrimaryRatingServer { get; private set; }
    public JsonCollection SecondaryRatingServer { get; private set; }
    public JsonCollection PrimaryBillingServer { get; private set; }
    public JsonCollection SecondaryBillingServer { get; private set; }

    private void Start()
    {
        StartCoroutine(Base.GetFileInStreamingAssets(Application.streamingAssetsPath + "/" + SETTINGS_FILE,
            (string text) => Load(text)));
    }

    /// <summary>
    /// Takes the settings text, keeps the servers and raises OnJsonLoaded; unreadable text leaves
    /// JsonLoaded false.
    /// </summary>
    public void Load(string json)
    {
        try
        {
            JObject settings = JObject.Parse(json);
            Timers = settings["Timers"].ToObject<VerificationTimers>();
            PrimaryBundleServer = Server(settings, "PrimaryBundleServer", null);
            SecondaryBundleServer = Server(settings, "SecondaryBundleServer", PrimaryBundleServer);
            PrimaryMultiplayerServer = Server(settings, "PrimaryMultiplayerServer", null);
            SecondaryMultiplayerServer = Server(settings, "SecondaryMultiplayerServer", PrimaryMultiplayerServer);
            PrimaryRatingServer = Server(settings, "PrimaryRatingServer", null);
            SecondaryRatingServer = Server(settings, "SecondaryRatingServer", PrimaryRatingServer);
            PrimaryBillingServer = Server(settings, "PrimaryBillingServer", null);
            SecondaryBillingServer = Server(settings, "SecondaryBillingServer", PrimaryBillingServer);
            JsonLoaded = true;
        }
        catch (Exception e)
        {
            Debug.LogWarning("[Verify] server settings not read: " + e.Message);
            JsonLoaded = false;
        }

        if (OnJsonLoaded != null)
            OnJsonLoaded(JsonLoaded);
    }

    private static JsonCollection Server(JObject settings, string name, JsonCollection fallback)
    {
        JToken token = settings[name];
        if (token == null && fallback != null)
            return fallback;

        var server = token == null ? null : token.ToObject<JsonCollection>();
        if (server == null || string.IsNullOrEmpty(server.IPAdress) || server.Port <= 0)
            throw new FormatException(name + " has no address");
        return server;
    }
}
