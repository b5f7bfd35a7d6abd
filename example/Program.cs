// The start: plays the engine's part. Loads the scene, runs the player loop until Application.Quit or the
// end of the input, and takes each typed line as the player's hands (see Player.Help).
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Scene.Load();
        var player = new Player();
        EngineHost.Run(2);
        Console.WriteLine(player.Look());
        Console.WriteLine(Player.Help);
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            for (string line; (line = Console.ReadLine()) != null;) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();
        while (!EngineHost.QuitRequested && !lines.IsCompleted)
        {
            if (lines.TryTake(out string line))
            {
                Console.WriteLine("> " + line);
                Console.Write(player.Do(line));
            }
            else
            {
                EngineHost.Frame();
                Thread.Sleep(5);
            }
        }
        EngineHost.Unload();
    }
}
