using System;

/// <summary>
/// The player's account as the game servers know it.
/// </summary>
[Serializable]
public class AccountInfo
{
    public string accountName;
}
