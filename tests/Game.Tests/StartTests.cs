using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void ContentManagerReadsTheServerListAndDownloadsTheConfigFiles()
    {
        Start();
        // Verify's Start coroutine reads the settings; ContentManager's Init coroutine then downloads.
        Assert.True(RunUntil(() => File.Exists(Path.Combine(Data, "_globalMap.xml"))));
        Assert.True(Verify.Instance.JsonLoaded);
        Assert.Equal("http://127.0.0.1:" + Verify.Instance.PrimaryBundleServer.Port, ContentManager.SERVER_IP);
        Assert.Contains(Servers.Content.Requests, r => r.EndsWith("ContentManagerConfig.txt"));
        Assert.True(File.Exists(Path.Combine(Data, "config")));
    }
}
