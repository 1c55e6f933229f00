// Stand-in for the Unity engine (UnityEngine): EngineLoop is not Unity API. It is the host's frame loop and the
// engine's object registry: Step() runs one frame (Start, FixedUpdate and trigger messages, Update, posted callbacks,
// coroutines, LateUpdate, rendering messages, end of frame, deferred Destroy, scene loads); Reset() destroys every
// object and starts time over.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace UnityEngine;

public static class EngineLoop {
    static readonly List<GameObject> objects = new List<GameObject>();
    static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    static readonly List<Object> pendingDestroy = new List<Object>();
    static readonly List<(float at, Object victim)> timers = new List<(float, Object)>();
    static bool inFrame;
    static int mainThread = -1;

    // The thread that last called Step or Reset (any thread before that).
    internal static bool IsMainThread => mainThread < 0 || mainThread == Environment.CurrentManagedThreadId;

    // Scene objects belong to the main thread, as in Unity.
    internal static void CheckMainThread(string what) {
        if (!IsMainThread) throw new UnityException(what + " can only be called from the main thread.");
    }

    // Seconds per frame for Step() and RunUntil.
    public static float DefaultDeltaTime { get; set; } = 1f / 60f;

    // Root of Application.persistentDataPath, temporaryCachePath and the PlayerPrefs file.
    public static string DataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-standin");

    // URLs passed to Application.OpenURL, and whether Application.Quit was called.
    public static List<string> OpenedUrls { get; } = new List<string>();
    public static bool QuitRequested { get; internal set; }

    public static void Step() { Step(DefaultDeltaTime); }

    public static void Step(float deltaTime) {
        if (inFrame) throw new InvalidOperationException("EngineLoop.Step was called inside a frame.");
        inFrame = true;
        mainThread = Environment.CurrentManagedThreadId;
        SynchronizationContext.SetSynchronizationContext(MainThreadContext.Instance);
        try {
            Application.DeliverOtherThreadLogs();
            Time.BeginFrame(deltaTime);
            HostInput.BeginFrame();
            RunStarts();
            while (Time.NextFixedStep()) {
                try {
                    Broadcast("FixedUpdate");
                    Physics.Step();
                    Coroutines.Resume(Coroutine.Phase.FixedUpdate);
                } finally {
                    Time.EndFixedStep();
                }
            }
            Broadcast("Update");
            MainThreadContext.Instance.Run();
            // Animators advance here, before the coroutines waiting in the Update phase resume; in
            // Unity's documented order those coroutines resume right after Update, and the
            // internal animation update follows them just before LateUpdate.
            Animator.UpdateAll(Time.deltaTime);
            RunDestroyTimers();
            Coroutines.Resume(Coroutine.Phase.Update);
            Broadcast("LateUpdate");
            Camera.RenderAll();
            Broadcast("OnRenderObject");
            // No OnGUI message is broadcast in this loop; Unity calls OnGUI after rendering and
            // before the coroutines waiting for the end of the frame resume.
            Coroutines.Resume(Coroutine.Phase.EndOfFrame);
            // Destroy requests are carried out only here, after rendering and the end-of-frame
            // coroutines; Unity destroys objects after the current Update loop but before
            // rendering.
            while (pendingDestroy.Count > 0) {
                Object victim = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(victim);
            }
            SceneManagement.SceneManager.ProcessPending();
            HostInput.EndFrame();
        } finally {
            inFrame = false;
        }
    }

    // Steps frames of DefaultDeltaTime, paced to real time, until the condition holds (true) or the real time runs out (false).
    public static bool RunUntil(Func<bool> condition, float timeoutSeconds = 30f) {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        double next = 0;
        while (!condition()) {
            if (clock.Elapsed.TotalSeconds > timeoutSeconds) return false;
            double wait = next - clock.Elapsed.TotalSeconds;
            if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            next += DefaultDeltaTime;
            Step(DefaultDeltaTime);
        }
        return true;
    }

    // Destroys every object (with OnDisable/OnDestroy), drops posted callbacks and resets time, input, screen, scenes
    // and the host records.
    public static void Reset() {
        if (inFrame) throw new InvalidOperationException("EngineLoop.Reset was called inside a frame.");
        mainThread = Environment.CurrentManagedThreadId;
        SynchronizationContext.SetSynchronizationContext(MainThreadContext.Instance);
        MainThreadContext.Instance.Clear();
        foreach (Transform root in Roots()) DestroyNow(root.gameObject);
        objects.Clear();
        behaviours.Clear();
        pendingDestroy.Clear();
        timers.Clear();
        Coroutines.Stop(null, c => true);
        Time.Reset();
        HostInput.Reset();
        Screen.Reset();
        Application.Reset();
        SceneManagement.SceneManager.Reset();
        OpenedUrls.Clear();
        QuitRequested = false;
    }

    static void RunStarts() {
        bool again = true;
        for (int pass = 0; again && pass < 10; pass++) {
            again = false;
            foreach (MonoBehaviour mb in behaviours.ToArray()) {
                if (mb.started || !mb.awoken || mb.destroyed || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                again = true;
                Messages.Send(mb, "Start");
            }
        }
    }

    static void Broadcast(string message) {
        foreach (MonoBehaviour mb in behaviours.ToArray()) {
            if (mb.started && !mb.destroyed && mb.isActiveAndEnabled && Messages.Find(mb.GetType(), message) != null) {
                Messages.Send(mb, message);
            }
        }
    }

    internal static void Register(GameObject go) { objects.Add(go); }

    internal static IEnumerable<GameObject> AllObjects() {
        foreach (GameObject go in objects.ToArray()) {
            if (!go.destroyed && !go.destroying) yield return go;
        }
    }

    internal static List<Transform> Roots() {
        var roots = new List<Transform>();
        foreach (GameObject go in objects) {
            if (!go.destroyed && go.transform.parentTransform is null) roots.Add(go.transform);
        }
        return roots;
    }

    // The transform and all its descendants, parents first.
    internal static IEnumerable<Transform> Tree(Transform root) {
        var stack = new Stack<Transform>();
        stack.Push(root);
        while (stack.Count > 0) {
            Transform t = stack.Pop();
            yield return t;
            for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
        }
    }

    internal static IEnumerable<Object> FindObjects(Type type) {
        CheckMainThread("FindObjectOfType");
        foreach (GameObject go in AllObjects()) {
            if (!go.activeInHierarchy) continue;
            if (type.IsInstanceOfType(go)) {
                yield return go;
                continue;
            }
            foreach (Component c in go.components.ToArray()) {
                if (!c.destroyed && !c.destroying && type.IsInstanceOfType(c)) yield return c;
            }
        }
    }

    internal static void Added(Component c) {
        if (!(c is MonoBehaviour mb)) return;
        behaviours.Add(mb);
        Refresh(mb);
    }

    // Brings a script's Awake/OnEnable/OnDisable up to date with its object's active state.
    internal static void Refresh(MonoBehaviour mb) {
        if (mb.destroyed || mb.destroying) return;
        if (!mb.gameObject.activeInHierarchy) {
            Coroutines.Stop(mb, c => true);
            Disable(mb);
            return;
        }
        if (!mb.awoken) {
            mb.awoken = true;
            Messages.Send(mb, "Awake");
            if (mb.destroyed || mb.destroying) return;
        }
        bool on = mb.isActiveAndEnabled;
        if (on != mb.enableCalled) {
            mb.enableCalled = on;
            Messages.Send(mb, on ? "OnEnable" : "OnDisable");
        }
    }

    internal static void RefreshTree(GameObject root) {
        foreach (Transform t in Tree(root.transform)) {
            foreach (Component c in t.gameObject.components.ToArray()) {
                if (c is MonoBehaviour mb) Refresh(mb);
            }
        }
    }

    internal static void Notify(Transform root, string message) {
        foreach (Transform t in Tree(root)) {
            if (t.gameObject.activeInHierarchy) t.gameObject.SendMessage(message);
        }
    }

    internal static void ScheduleDestroy(Object obj, float delay) {
        if (delay > 0f) timers.Add((Time.time + delay, obj));
        else if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
    }

    internal static void DestroyNow(Object obj) {
        if (obj.destroyed || obj.destroying) return;
        switch (obj) {
            case GameObject go:
                DestroyObject(go);
                break;
            case Transform t:
                Debug.LogError("Can't destroy the Transform of '" + t.name + "'; destroy its GameObject instead.");
                break;
            case Component c:
                DestroyComponent(c);
                break;
            default:
                obj.destroyed = true;
                break;
        }
    }

    static void DestroyObject(GameObject root) {
        var tree = new List<GameObject>();
        foreach (Transform t in Tree(root.transform)) tree.Add(t.gameObject);
        foreach (GameObject go in tree) {
            go.destroying = true;
            foreach (Component c in go.components) c.destroying = true;
        }
        var scripts = new List<MonoBehaviour>();
        foreach (GameObject go in tree) scripts.AddRange(go.components.OfType<MonoBehaviour>());
        scripts.ForEach(Disable);
        scripts.ForEach(End);
        root.transform.parentTransform?.children.Remove(root.transform);
        foreach (GameObject go in tree) {
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            objects.Remove(go);
        }
        behaviours.RemoveAll(b => b.destroyed);
    }

    static void DestroyComponent(Component c) {
        c.destroying = true;
        if (c is MonoBehaviour mb) {
            Disable(mb);
            End(mb);
            behaviours.Remove(mb);
        }
        c.gameObject.components.Remove(c);
        c.destroyed = true;
    }

    static void Disable(MonoBehaviour mb) {
        if (!mb.enableCalled) return;
        mb.enableCalled = false;
        Messages.Send(mb, "OnDisable");
    }

    static void End(MonoBehaviour mb) {
        Coroutines.Stop(mb, c => true);
        if (mb.awoken) Messages.Call(mb, "OnDestroy", null);
    }

    static void RunDestroyTimers() {
        foreach (var t in timers.ToArray()) {
            if (Time.time < t.at) continue;
            timers.Remove(t);
            if (t.victim) ScheduleDestroy(t.victim, 0f);
        }
    }
}
