// Stand-in for the Unity engine (UnityEngine): the main thread's SynchronizationContext. EngineLoop.Step and Reset set
// it on the thread that steps the frames; callbacks posted to it (System.Progress<T> reports, await continuations)
// run on that thread during the next frame.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace UnityEngine;

internal sealed class MainThreadContext : SynchronizationContext {
    internal static readonly MainThreadContext Instance = new MainThreadContext();

    readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

    public override void Post(SendOrPostCallback d, object state) { queue.Enqueue((d, state)); }

    public override SynchronizationContext CreateCopy() => this;

    // Runs the callbacks posted before this call; those they post wait for the next frame.
    internal void Run() {
        for (int n = queue.Count; n > 0 && queue.TryDequeue(out var item); n--) {
            try {
                item.callback(item.state);
            } catch (Exception ex) {
                Debug.LogException(ex);
            }
        }
    }

    internal void Clear() { queue.Clear(); }
}
