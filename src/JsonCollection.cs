using System;

/// <summary>
/// One server address of the server list that Verify reads from the settings.
/// </summary>
[Serializable]
public class JsonCollection
{
    public string IPAdress;
    public int Port;
}
