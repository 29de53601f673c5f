using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using GameItems;
using Networking;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The multiplayer side: the player's account (its name kept in PlayerPrefs), the connection to
/// the multiplayer server over TcpConnect, and crafting run by the server. DoCraft, BreakCraft and
/// GetItemData send "craft", "breakCraft" and "getItem"; the answers, which come on the socket's
/// thread, reach CraftManager in Update.
/// </summary>
public class NetworkController : SingletonMonoBehaviour<NetworkController>
{
    private const string ACCOUNT_PREFS_NAME = "net_account";

    public AccountInfo AccountInfo { get; private set; }

    /// <summary>
    /// Null until Connect reached the multiplayer server.
    /// </summary>
    public TcpConnect TcpServer { get; private set; }

    public int CraftItemId { get; private set; }
    public int CraftMultipier { get; private set; }
    public float CraftTime { get; private set; }
    public float CurrentCraftTime { get; private set; }

    /// <summary>
    /// Set when the server reports a craft still running; CraftManager resumes it and clears this.
    /// </summary>
    public bool ReadyToContinueLastCraft { get; set; }

    private readonly List<GameObject> _sceneObjects = new List<GameObject>();
    private GameObject _movingObjectPrefab;
    private readonly ConcurrentQueue<Action> _answers = new ConcurrentQueue<Action>();

    protected override void OnAwake()
    {
        CraftMultipier = 1;
        string accountName = PlayerPrefs.GetString(ACCOUNT_PREFS_NAME);
        if (string.IsNullOrEmpty(accountName))
        {
            accountName = "Survivor" + UnityEngine.Random.Range(1000, 10000);
            PlayerPrefs.SetString(ACCOUNT_PREFS_NAME, accountName);
        }
        AccountInfo = new AccountInfo { accountName = accountName };
    }

    private void Update()
    {
        Action answer;
        while (_answers.TryDequeue(out answer))
            answer();
    }

    public void Connect()
    {
        Verify verify = Verify.Instance;
        if (TcpServer != null || verify == null || !verify.JsonLoaded)
            return;

        var server = new TcpConnect();
        try
        {
            server.Connect();
        }
        catch (Exception e)
        {
            Debug.LogWarning("[NetworkController] " + e.Message);
            return;
        }

        if (server.IsConnected)
            TcpServer = server;
        else
            Debug.LogWarning("[NetworkController] multiplayer server unreachable");
    }

    /// <summary>
    /// Signs the account in; an answer naming a craft in progress makes it ready to resume.
    /// </summary>
    public void Authorization()
    {
        Send("newAccount", new { accountName = AccountInfo.accountName }, answer =>
        {
            int itemId = answer.Value<int?>("craftItemId") ?? 0;
            if (itemId <= 0)
                return;

            CraftItemId = itemId;
            CraftMultipier = answer.Value<int?>("count") ?? 1;
            CraftTime = answer.Value<float?>("craftTime") ?? 0f;
            CurrentCraftTime = answer.Value<float?>("currentCraftTime") ?? 0f;
            ReadyToContinueLastCraft = true;
        });
    }

    public void LoadObjectsFromScene(List<GameObject> objects)
    {
        _sceneObjects.Clear();
        _sceneObjects.AddRange(objects);
    }

    public void SetMovingObjectPrefab(GameObject prefab)
    {
        _movingObjectPrefab = prefab;
    }

    /// <summary>
    /// Asks the server to craft; its answer (or the item's craftTime when it names none) starts
    /// the craft timer.
    /// </summary>
    public void DoCraft(int itemId, int multiplier)
    {
        CraftItemId = itemId;
        CraftMultipier = multiplier;
        Send("craft", new { accountName = AccountInfo.accountName, itemId = itemId, count = multiplier }, answer =>
        {
            CraftTime = answer.Value<float?>("craftTime") ?? BalanceManager.GetItemData(itemId).craftTime;
            CurrentCraftTime = answer.Value<float?>("currentCraftTime") ?? 0f;
            CraftManager.instance.ContinueCraft(itemId, multiplier, (int)CraftTime, CurrentCraftTime);
        });
    }

    /// <summary>
    /// Cancels the running craft; the server answers with the ingredients to give back.
    /// </summary>
    public void BreakCraft()
    {
        Send("breakCraft", new { accountName = AccountInfo.accountName, itemId = CraftItemId }, answer =>
        {
            var view = answer.ToObject<BreakCraftView>();
            CraftManager.instance.CancelCraft(new List<ItemDataInfo>(view.data ?? new ItemDataInfo[0]));
        });
    }

    /// <summary>
    /// Asks the server for a finished craft's item, which CraftManager then adds.
    /// </summary>
    public void GetItemData(int itemId)
    {
        Send("getItem", new { accountName = AccountInfo.accountName, itemId = itemId }, answer =>
        {
            JToken data = answer["data"] ?? answer;
            CraftManager.instance.FinishCraftFromServer(data.ToObject<ItemDataInfo>());
        });
    }

    private void Send(string commandName, object payload, Action<JObject> onAnswer)
    {
        if (TcpServer == null)
        {
            Debug.LogWarning("[NetworkController] not connected, " + commandName + " not sent");
            return;
        }

        TcpServer.SendCommand(new CommandProcessor(commandName, payload,
            answer => _answers.Enqueue(() => onAnswer(answer))));
    }
}
