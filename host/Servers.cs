// Starts the game's server stand-ins (stubs/Servers) at the addresses the game's settings give (what Verify reads).
using System.IO;
using GameServers;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class Servers
{
    public static ContentServer Content;
    public static GameTcpServer Tcp;

    public static void Start()
    {
        var settings = JObject.Parse(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, Verify.SETTINGS_FILE)));
        if (Content == null || !Content.IsRunning)
        {
            var bundle = settings["PrimaryBundleServer"];
            Content = new ContentServer(Path.Combine(Application.dataPath, "ContentServer"));
            Content.Start((string)bundle["IPAdress"], (int)bundle["Port"]);
        }
        // The content address the game starts with comes from the same settings, not from the code.
        ContentManager.SERVER_IP = Content.Url;
        if (Tcp == null || !Tcp.IsRunning)
        {
            var rating = settings["PrimaryRatingServer"];
            Tcp = new GameTcpServer();
            Tcp.Start((string)rating["IPAdress"], (int)rating["Port"]);
        }
    }

    public static void Stop()
    {
        if (Content != null) Content.Stop();
        if (Tcp != null) Tcp.Stop();
        Content = null;
        Tcp = null;
    }
}
