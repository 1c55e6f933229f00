// Stand-in for the Unity engine (UnityEngine): coroutines and the yield instructions they understand.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class YieldInstruction { }

public sealed class WaitForSeconds : YieldInstruction {
    internal float m_Seconds;

    public WaitForSeconds(float seconds) { m_Seconds = seconds; }
}

public sealed class WaitForEndOfFrame : YieldInstruction { }

public sealed class WaitForFixedUpdate : YieldInstruction { }

public abstract class CustomYieldInstruction : IEnumerator {
    public abstract bool keepWaiting { get; }
    public object Current => null;
    public bool MoveNext() => keepWaiting;
    public virtual void Reset() { }
}

public sealed class Coroutine : YieldInstruction {
    internal enum Phase { Update, FixedUpdate, EndOfFrame, Waiting }

    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal string methodName;
    internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
    internal Phase phase;
    internal float resumeAt;
    internal Func<bool> until;
    internal int advancedFrame = -1;
    internal bool done;
    internal List<Coroutine> waiters;

    internal Coroutine() { }
}

internal static class Coroutines {
    static readonly List<Coroutine> running = new List<Coroutine>();

    internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName) {
        if (routine == null) throw new NullReferenceException("routine is null");
        if (!owner || !owner.gameObject.activeInHierarchy) {
            Debug.LogError("Coroutine couldn't be started because the game object '" + (owner ? owner.name : "") + "' is inactive!");
            return null;
        }
        var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
        c.stack.Push(routine);
        running.Add(c);
        Advance(c);
        return c;
    }

    // Runs the coroutine until it yields something to wait for; nested enumerators run at once.
    static void Advance(Coroutine c) {
        c.advancedFrame = Time.frameCount;
        while (!c.done) {
            IEnumerator top = c.stack.Peek();
            bool moved;
            try {
                moved = top.MoveNext();
            } catch (Exception ex) {
                Debug.LogException(ex, c.owner);
                Finish(c);
                return;
            }
            if (c.done) return;
            if (!moved) {
                c.stack.Pop();
                if (c.stack.Count == 0) {
                    Finish(c);
                    return;
                }
                continue;
            }
            object current = top.Current;
            c.phase = Coroutine.Phase.Update;
            c.resumeAt = 0f;
            c.until = null;
            switch (current) {
                case WaitForSeconds w:
                    c.resumeAt = Time.time + w.m_Seconds;
                    return;
                case WaitForEndOfFrame _:
                    c.phase = Coroutine.Phase.EndOfFrame;
                    return;
                case WaitForFixedUpdate _:
                    c.phase = Coroutine.Phase.FixedUpdate;
                    return;
                case Coroutine other:
                    if (other.done) continue;
                    c.phase = Coroutine.Phase.Waiting;
                    (other.waiters ?? (other.waiters = new List<Coroutine>())).Add(c);
                    return;
                case AsyncOperation op:
                    c.until = () => op.isDone;
                    return;
                case IEnumerator nested:
                    c.stack.Push(nested);
                    continue;
                default:
                    return;
            }
        }
    }

    static void Finish(Coroutine c) {
        c.done = true;
        running.Remove(c);
        if (c.waiters == null) return;
        foreach (Coroutine w in c.waiters) {
            if (!w.done) Advance(w);
        }
    }

    internal static void Resume(Coroutine.Phase phase) {
        foreach (Coroutine c in running.ToArray()) {
            if (c.done || c.phase != phase) continue;
            if (phase == Coroutine.Phase.Update) {
                if (c.advancedFrame == Time.frameCount || Time.time < c.resumeAt) continue;
                if (c.until != null && !c.until()) continue;
            }
            Advance(c);
        }
    }

    internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match) {
        foreach (Coroutine c in running.ToArray()) {
            if ((owner is null || ReferenceEquals(c.owner, owner)) && match(c)) {
                c.done = true;
                running.Remove(c);
            }
        }
    }
}
