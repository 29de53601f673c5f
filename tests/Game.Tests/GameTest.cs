using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game as host/ does, on a data folder of its own.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    /// <summary>Starts with the given first scene (null: no scene) and the servers up.</summary>
    protected void Start(string firstScene = "ContentManager")
    {
        Boot.Start(Data, firstScene);
    }

    protected static bool RunUntil(Func<bool> condition, int maxFrames = 600)
    {
        return Boot.RunUntil(condition, maxFrames);
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.RunFrame(Boot.FrameTime);
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        Boot.Stop();
        try { Directory.Delete(Data, true); } catch (IOException) { }
    }
}
