// The start: a console program that plays the engine's part for the game's scripts.
// Usage: dotnet run --project host -- [--frames N] [--data DIR] [--press Button1,Button2,...]
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        int frames = -1;
        string data = null;
        var presses = new Queue<string>();
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--frames") frames = int.Parse(args[++i]);
            else if (args[i] == "--data") data = args[++i];
            else if (args[i] == "--press")
                foreach (var name in args[++i].Split(',', StringSplitOptions.RemoveEmptyEntries)) presses.Enqueue(name);
        }

        Boot.Start(data);
        var clock = System.Diagnostics.Stopwatch.StartNew();
        for (int frame = 0; frames < 0 || frame < frames; frame++)
        {
            Engine.RunFrame(Boot.FrameTime);
            // Frames keep the device's pace, so downloads and timers take their real time.
            int ahead = (int)((frame + 1) * Boot.FrameTime * 1000 - clock.ElapsedMilliseconds);
            if (ahead > 0) System.Threading.Thread.Sleep(ahead);
            if (Engine.QuitRequested) break;
            // A press waits until its button is on screen, then clicks it.
            if (presses.Count > 0 && Boot.Press(presses.Peek())) presses.Dequeue();
        }
        Boot.Stop();
        return 0;
    }
}
