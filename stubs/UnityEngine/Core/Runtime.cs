// Stand-in for Unity's runtime statics (no Unity here): Time, Input, KeyCode, Screen, Application, Debug.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public static class Time
{
    internal static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
    public static float deltaTime { get; internal set; }
    public static float unscaledDeltaTime { get; internal set; }
    public static float time { get; internal set; }
    public static float unscaledTime => time;
    public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
    public static int frameCount { get; internal set; }
}

public enum KeyCode { None = 0, Tab = 9, Return = 13, LeftShift = 304 }

// Set by the host: mousePosition directly, keys through EngineHost.Press (held for one frame).
public static class Input
{
    internal static HashSet<KeyCode> held = new(), next = new();
    public static Vector3 mousePosition { get; set; }
    public static bool GetKey(KeyCode key) => held.Contains(key);
    public static bool GetKeyDown(KeyCode key) => held.Contains(key);
}

public static class Screen
{
    public static int width { get; set; } = 1920;
    public static int height { get; set; } = 1080;
}

public static class Application
{
    public static void Quit() => EngineHost.QuitRequested = true;
    // No browser here: the address is printed and logged.
    public static void OpenURL(string url) => EngineHost.Write("OpenURL: " + url);
}

public static class Debug
{
    public static void Log(object message) => EngineHost.Write(message?.ToString() ?? "Null");
    public static void LogWarning(object message) => Log(message);
    public static void LogError(object message) => Log(message);
    public static void LogException(Exception exception)
    {
        EngineHost.Write(exception.GetType().Name + ": " + exception.Message);
        Console.Error.WriteLine(exception.StackTrace);
    }
}
