// Stand-in for the Unity engine (UnityEngine): Application, a phone player (Android unless the host sets another
// platform) with settable version and a temp data folder.
using System;
using System.Collections.Concurrent;
using System.IO;

namespace UnityEngine;

public enum RuntimePlatform {
    OSXEditor = 0,
    OSXPlayer = 1,
    WindowsPlayer = 2,
    WindowsWebPlayer = 5,
    WindowsEditor = 7,
    IPhonePlayer = 8,
    Android = 11,
    LinuxPlayer = 13,
}

public static class Application {
    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    // Raised on the thread that steps the frames; a message logged on another thread arrives at the next frame.
    public static event LogCallback logMessageReceived;

    static readonly object logGate = new object();
    static readonly ConcurrentQueue<(string, string, LogType)> otherThreadLogs = new ConcurrentQueue<(string, string, LogType)>();

    // The app's version; settable by the host (Unity reads it from the build settings).
    public static string version { get; set; } = "1.0.0";
    public static string bundleIdentifier { get; set; } = "com.obtanix.milero";
    public static int targetFrameRate { get; set; } = -1;
    public static bool isPlaying => true;
    public static bool isEditor => false;
    public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;

    // Settable by the host; Android, the app's target, by default.
    public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

    public static string persistentDataPath => Folder("persistent");
    public static string temporaryCachePath => Folder("cache");

    static string Folder(string name) {
        string path = Path.Combine(EngineLoop.DataPath, name);
        Directory.CreateDirectory(path);
        return path.Replace('\\', '/');
    }

    public static void OpenURL(string url) {
        EngineLoop.OpenedUrls.Add(url);
        Debug.Log("Application.OpenURL: " + url);
    }

    // Nothing is rendered: writes a blank PNG of the screen's size (a relative name goes under persistentDataPath).
    public static void CaptureScreenshot(string filename) {
        BlankPng.Write(Path.Combine(persistentDataPath, filename), Screen.width, Screen.height);
    }

    public static void Quit() {
        EngineLoop.QuitRequested = true;
        Debug.Log("Application.Quit");
    }

    internal static void Publish(string condition, string stackTrace, LogType type) {
        lock (logGate) {
            string prefix = type == LogType.Log ? "" : "[" + type + "] ";
            Console.WriteLine(prefix + condition);
            if (type == LogType.Exception) Console.WriteLine(stackTrace);
        }
        if (EngineLoop.IsMainThread) logMessageReceived?.Invoke(condition, stackTrace, type);
        else otherThreadLogs.Enqueue((condition, stackTrace, type));
    }

    internal static void DeliverOtherThreadLogs() {
        while (otherThreadLogs.TryDequeue(out var log)) logMessageReceived?.Invoke(log.Item1, log.Item2, log.Item3);
    }

    internal static void Reset() {
        version = "1.0.0";
        targetFrameRate = -1;
        platform = RuntimePlatform.Android;
    }
}
