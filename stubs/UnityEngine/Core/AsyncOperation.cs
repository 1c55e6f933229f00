// Stand-in for the Unity engine (UnityEngine): AsyncOperation, an engine task a coroutine can wait for.
using System;

namespace UnityEngine;

public class AsyncOperation : YieldInstruction {
    Action<AsyncOperation> completedHandlers;

    public bool isDone { get; private set; }
    public float progress { get; internal set; }
    public bool allowSceneActivation { get; set; } = true;

    // Added after completion, the handler runs at once.
    public event Action<AsyncOperation> completed {
        add {
            if (isDone) value(this);
            else completedHandlers += value;
        }
        remove { completedHandlers -= value; }
    }

    internal void Complete() {
        if (isDone) return;
        progress = 1f;
        isDone = true;
        completedHandlers?.Invoke(this);
        completedHandlers = null;
    }
}
