// Stand-in for the Unity engine (UnityEngine): Debug logging (to the console and Application.logMessageReceived).
using System;
using System.Diagnostics;

namespace UnityEngine;

public enum LogType { Error, Assert, Warning, Log, Exception }

public static class Debug {
    /// <summary>
    /// Fixed true here; in Unity it is false in a release player build.
    /// </summary>
    public static bool isDebugBuild => true;

    public static void Log(object message) { Write(LogType.Log, message); }
    /// <summary>
    /// Context ignored here; Unity links the message to it in the Editor.
    /// </summary>
    public static void Log(object message, Object context) { Write(LogType.Log, message); }
    public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
    public static void LogWarning(object message) { Write(LogType.Warning, message); }
    public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
    public static void LogError(object message) { Write(LogType.Error, message); }
    public static void LogError(object message, Object context) { Write(LogType.Error, message); }
    public static void LogException(Exception exception) { LogException(exception, null); }

    public static void LogException(Exception exception, Object context) {
        Application.Publish(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
    }

    public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
    public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }

    static void Write(LogType type, object message) {
        Application.Publish(message == null ? "Null" : message.ToString(), new StackTrace(2, false).ToString(), type);
    }
}
