// Stand-in for the Unity engine (UnityEngine): calls script messages (Awake, Update, OnDestroy, ...) by name, private or public.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

internal static class Messages {
    const BindingFlags Methods = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

    internal static MethodInfo Find(Type type, string name) {
        lock (cache) {
            if (cache.TryGetValue((type, name), out MethodInfo found)) return found;
            // The most derived declaration; one without parameters before one with a single parameter.
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
                foreach (MethodInfo m in t.GetMethods(Methods)) {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0 || n == 1 && found == null) found = m;
                }
            }
            cache[(type, name)] = found;
            return found;
        }
    }

    // Calls the method if the script has one; an exception is logged, as the engine does.
    internal static object Call(MonoBehaviour target, string name, object arg) {
        MethodInfo m = Find(target.GetType(), name);
        if (m == null) return null;
        object[] args = m.GetParameters().Length == 1 ? new[] { arg } : null;
        try {
            return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        } catch (Exception ex) {
            Debug.LogException(ex, target);
            return null;
        }
    }

    // A message that returns IEnumerator (e.g. Start) runs as a coroutine.
    internal static void Send(MonoBehaviour target, string name, object arg = null) {
        if (Call(target, name, arg) is IEnumerator routine && target.isActiveAndEnabled) target.StartCoroutine(routine);
    }
}
