// Stand-in for the Unity engine (UnityEngine): Time, advanced by EngineLoop.Step; realtimeSinceStartup is the real clock.
using System.Diagnostics;

namespace UnityEngine;

/// <summary>
/// Game time moves only when the loop calls BeginFrame with a step, with no cap like Unity's
/// maximumDeltaTime. NextFixedStep hands out fixed steps one at a time until fixed time catches up.
/// </summary>
public static class Time {
    static readonly Stopwatch clock = Stopwatch.StartNew();
    static float frameTime, frameDelta;
    static bool inFixedUpdate;
    static float scale = 1f;

    public static float time => inFixedUpdate ? fixedTime : frameTime;
    public static float deltaTime => inFixedUpdate ? fixedDeltaTime : frameDelta;
    public static float unscaledTime { get; private set; }
    public static float unscaledDeltaTime { get; private set; }
    public static float fixedTime { get; private set; }
    public static float fixedDeltaTime { get; set; } = 0.02f;
    public static int frameCount { get; private set; }
    public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
    public static float timeScale {
        get { return scale; }
        set { scale = value < 0f ? 0f : value; }
    }

    internal static void BeginFrame(float dt) {
        frameCount++;
        unscaledDeltaTime = dt;
        unscaledTime += dt;
        frameDelta = dt * scale;
        frameTime += frameDelta;
    }

    internal static bool NextFixedStep() {
        if (fixedDeltaTime <= 0f || fixedTime + fixedDeltaTime > frameTime + 1e-5f) return false;
        fixedTime += fixedDeltaTime;
        inFixedUpdate = true;
        return true;
    }

    internal static void EndFixedStep() { inFixedUpdate = false; }

    internal static void Reset() {
        frameTime = frameDelta = unscaledTime = unscaledDeltaTime = fixedTime = 0f;
        frameCount = 0;
        scale = 1f;
        fixedDeltaTime = 0.02f;
        inFixedUpdate = false;
        clock.Restart();
    }
}
