// Stand-in for the Unity engine (UnityEngine): Object, the base of engine objects (null when destroyed, Instantiate, Destroy, Find).
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine;

public class Object {
    static int lastId;

    int instanceId = Interlocked.Increment(ref lastId);
    string objectName = "";
    internal bool destroyed;
    internal bool destroying;

    public string name {
        get { return GetName(); }
        set { SetName(value); }
    }

    internal virtual string GetName() => objectName;
    internal virtual void SetName(string value) { objectName = value ?? ""; }

    public int GetInstanceID() => instanceId;

    public override int GetHashCode() => instanceId;
    public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
    public override string ToString() => name + " (" + GetType().FullName + ")";

    // A copy of a non-scene object (an asset) for Instantiate.
    internal virtual Object CloneAsset() {
        var copy = (Object)MemberwiseClone();
        copy.instanceId = Interlocked.Increment(ref lastId);
        return copy;
    }

    // A destroyed object compares equal to null, as in Unity.
    public static bool operator ==(Object a, Object b) {
        bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
        if (aNull || bNull) return aNull && bNull;
        return ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

    public static T Instantiate<T>(T original, Transform parent = null, bool worldPositionStays = false) where T : Object {
        return (T)Cloner.Instantiate(original, parent, worldPositionStays, null, null);
    }
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object {
        return (T)Cloner.Instantiate(original, parent, true, position, rotation);
    }

    // Takes effect at the end of the frame (or after t seconds).
    public static void Destroy(Object obj, float t = 0f) { if (obj) EngineLoop.ScheduleDestroy(obj, t); }
    public static void DestroyImmediate(Object obj) { if (obj) EngineLoop.DestroyNow(obj); }

    public static void DontDestroyOnLoad(Object target) {
        GameObject go = target as GameObject ?? (target as Component)?.gameObject;
        if (go == null) return;
        if (go.transform.parent != null) {
            Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            return;
        }
        go.keepOnLoad = true;
    }

    public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
    public static Object FindObjectOfType(Type type) {
        foreach (Object o in EngineLoop.FindObjects(type)) return o;
        return null;
    }
    public static T[] FindObjectsOfType<T>() where T : Object {
        var list = new List<T>();
        foreach (Object o in EngineLoop.FindObjects(typeof(T))) list.Add((T)o);
        return list.ToArray();
    }
    // The array's element type is the type asked for, so `as T[]` works as in Unity.
    public static Object[] FindObjectsOfType(Type type) {
        var found = new List<Object>(EngineLoop.FindObjects(type));
        var result = (Object[])Array.CreateInstance(type, found.Count);
        found.CopyTo(result);
        return result;
    }
}
