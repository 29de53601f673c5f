// Stand-in for Stan's Assets' Google Play services (Play services not present): sign-in succeeds on this machine; saved games are files under persistentDataPath/GooglePlaySavedGames; results come back at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SA.Common.Pattern;
using UnityEngine;

public enum GPConnectionState { STATE_UNCONFIGURED, STATE_DISCONNECTED, STATE_CONNECTING, STATE_CONNECTED }

public class GooglePlayConnection : Singleton<GooglePlayConnection>
{
    public static GPConnectionState State { get; private set; } = GPConnectionState.STATE_DISCONNECTED;

    public static bool IsConnected { get { return State == GPConnectionState.STATE_CONNECTED; } }

    public void Connect()
    {
        State = GPConnectionState.STATE_CONNECTED;
        Debug.Log("[GooglePlay] connected as " + GooglePlayManager.LocalAccount);
    }

    public void Disconnect()
    {
        State = GPConnectionState.STATE_DISCONNECTED;
        Debug.Log("[GooglePlay] disconnected");
    }
}

public class GooglePlayManager : Singleton<GooglePlayManager>
{
    public const string LocalAccount = "local.player";

    public string currentAccount { get { return GooglePlayConnection.IsConnected ? LocalAccount : null; } }
}

public class GooglePlayResult
{
    public bool IsSucceeded { get; protected set; }
    public bool IsFailed { get { return !IsSucceeded; } }
    public string Message { get; protected set; }

    public GooglePlayResult(bool succeeded, string message)
    {
        IsSucceeded = succeeded;
        Message = message;
    }
}

public class GP_SnapshotMeta
{
    public string Title;
    public string Description;
    public string CoverImageUrl;
    public long LastModifiedTimestamp;
    public long PlayedTime;
}

public class GP_Snapshot
{
    public GP_SnapshotMeta meta;
    public byte[] bytes;
}

public class GP_SpanshotLoadResult : GooglePlayResult
{
    public GP_Snapshot Snapshot { get; private set; }

    public bool isSuccess { get { return IsSucceeded; } }

    public GP_SpanshotLoadResult(bool succeeded, string message, GP_Snapshot snapshot) : base(succeeded, message)
    {
        Snapshot = snapshot;
    }
}

public class GooglePlaySavedGamesManager : Singleton<GooglePlaySavedGamesManager>
{
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult;
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded;
    public static event Action<GooglePlayResult> ActionAvailableGameSavesLoaded;

    public List<GP_SnapshotMeta> AvailableGameSaves { get; private set; } = new List<GP_SnapshotMeta>();

    /// <summary>The folder that holds one .bin (data) and one .meta.json file per snapshot.</summary>
    public static string Folder { get { return Path.Combine(Application.persistentDataPath, "GooglePlaySavedGames"); } }

    static string FileBase(string name)
    {
        foreach (char c in Path.GetInvalidFileNameChars()) name = name.Replace(c, '_');
        return Path.Combine(Folder, name);
    }

    public void ShowSavedGamesUI(string title, int maxItems, bool allowCreateNew, bool allowDelete)
    {
        // Only logs and returns; the plug-in opens the Play Games saved-games screen at this call.
        Debug.Log("[GooglePlay] saved games UI '" + title + "' (not shown on this machine)");
    }

    public void CreateNewSnapshot(string name, string description, Texture2D coverImage, byte[] data, long playedTime)
    {
        GP_SpanshotLoadResult result;
        if (!GooglePlayConnection.IsConnected)
            result = new GP_SpanshotLoadResult(false, "Not connected", null);
        else
        {
            // The coverImage argument is dropped and the cover URL left empty, where Play services
            // keep the cover image with the snapshot.
            var meta = new GP_SnapshotMeta { Title = name, Description = description, CoverImageUrl = string.Empty,
                LastModifiedTimestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), PlayedTime = playedTime };
            Directory.CreateDirectory(Folder);
            File.WriteAllBytes(FileBase(name) + ".bin", data ?? new byte[0]);
            File.WriteAllText(FileBase(name) + ".meta.json", Newtonsoft.Json.JsonConvert.SerializeObject(meta));
            result = new GP_SpanshotLoadResult(true, "Snapshot saved", new GP_Snapshot { meta = meta, bytes = data ?? new byte[0] });
        }
        Debug.Log("[GooglePlay] save snapshot " + name + ": " + result.Message);
        if (ActionGameSaveResult != null) ActionGameSaveResult(result);
    }

    /// <summary>A name never saved opens as an empty snapshot (success, no bytes).</summary>
    public void LoadSpanshotByName(string name)
    {
        GP_SpanshotLoadResult result;
        if (!GooglePlayConnection.IsConnected)
            result = new GP_SpanshotLoadResult(false, "Not connected", null);
        else
        {
            string path = FileBase(name);
            var meta = File.Exists(path + ".meta.json") ? Newtonsoft.Json.JsonConvert.DeserializeObject<GP_SnapshotMeta>(File.ReadAllText(path + ".meta.json")) : null;
            byte[] bytes = File.Exists(path + ".bin") ? File.ReadAllBytes(path + ".bin") : new byte[0];
            result = new GP_SpanshotLoadResult(true, "Snapshot loaded", new GP_Snapshot { meta = meta ?? new GP_SnapshotMeta { Title = name }, bytes = bytes });
        }
        Debug.Log("[GooglePlay] load snapshot " + name + ": " + result.Message);
        if (ActionGameSaveLoaded != null) ActionGameSaveLoaded(result);
    }

    public void LoadAvailableSavedGames()
    {
        GooglePlayResult result;
        if (!GooglePlayConnection.IsConnected)
            result = new GooglePlayResult(false, "Not connected");
        else
        {
            AvailableGameSaves = !Directory.Exists(Folder) ? new List<GP_SnapshotMeta>() :
                Directory.GetFiles(Folder, "*.meta.json").OrderBy(f => f)
                    .Select(f => Newtonsoft.Json.JsonConvert.DeserializeObject<GP_SnapshotMeta>(File.ReadAllText(f))).Where(m => m != null).ToList();
            result = new GooglePlayResult(true, AvailableGameSaves.Count + " saves");
        }
        if (ActionAvailableGameSavesLoaded != null) ActionAvailableGameSavesLoaded(result);
    }
}
