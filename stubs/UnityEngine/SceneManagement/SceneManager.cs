// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are not written, so loading one drops the
// objects not kept by DontDestroyOnLoad at the end of the frame, makes the name the active scene and raises sceneLoaded,
// where the host builds the scene's objects.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement;

public enum LoadSceneMode { Single, Additive }

public struct Scene {
    readonly int id;

    internal Scene(string name, int id) {
        this.name = name;
        this.id = id;
    }

    public string name { get; }

    public static bool operator ==(Scene a, Scene b) => a.id == b.id;
    public static bool operator !=(Scene a, Scene b) => a.id != b.id;
    public override bool Equals(object other) => other is Scene s && s == this;
    public override int GetHashCode() => id;
}

public static class SceneManager {
    class Pending {
        public string name;
        public LoadSceneMode mode;
        public AsyncOperation operation;
    }

    static readonly List<Pending> pending = new List<Pending>();
    static Scene active = new Scene("", 1);
    static int handles = 1;

    // Raised when a requested scene has been "loaded" (the old scene's objects are gone).
    public static event Action<Scene, LoadSceneMode> sceneLoaded;

    public static Scene GetActiveScene() => active;

    public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

    public static void LoadScene(string sceneName, LoadSceneMode mode) {
        pending.Add(new Pending { name = sceneName, mode = mode });
    }

    public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

    public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) {
        var op = new AsyncOperation { progress = 0.9f };
        pending.Add(new Pending { name = sceneName, mode = mode, operation = op });
        return op;
    }

    // At the end of a frame: loads the scenes asked for (an async load waits for allowSceneActivation).
    internal static void ProcessPending() {
        while (pending.Count > 0) {
            Pending p = pending[0];
            if (p.operation != null && !p.operation.allowSceneActivation) return;
            pending.RemoveAt(0);
            if (p.mode == LoadSceneMode.Single) {
                foreach (GameObject go in EngineLoop.AllObjects()) {
                    if (go.transform.parent == null && !go.keepOnLoad) EngineLoop.DestroyNow(go);
                }
            }
            var scene = new Scene(p.name, ++handles);
            if (p.mode == LoadSceneMode.Single) active = scene;
            Debug.Log("SceneManager: loaded scene '" + p.name + "'");
            sceneLoaded?.Invoke(scene, p.mode);
            p.operation?.Complete();
        }
    }

    internal static void Reset() {
        pending.Clear();
        active = new Scene("", 1);
    }
}
