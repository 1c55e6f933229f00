// Stand-in for the Unity engine (UnityEngine): the copying behind Object.Instantiate (serialized fields, references re-pointed inside the clone).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine;

internal static class Cloner {
    static readonly object Skip = new object();
    const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation) {
        if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
        GameObject source = original as GameObject ?? (original as Component)?.gameObject;
        if (source == null) {
            Object asset = original.CloneAsset();
            asset.name = original.name + "(Clone)";
            return asset;
        }

        var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        GameObject root = CloneTree(source, map);
        foreach (var pair in map) {
            if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
        }
        root.name = source.name + "(Clone)";

        Transform rt = root.transform;
        if (parent != null) {
            rt.parentTransform = parent;
            parent.children.Add(rt);
        }
        if (position.HasValue) {
            rt.position = position.Value;
            rt.rotation = rotation.Value;
        } else if (parent != null && worldSpace) {
            rt.position = source.transform.position;
            rt.rotation = source.transform.rotation;
        }

        var created = new List<GameObject>();
        foreach (Transform t in EngineLoop.Tree(rt)) created.Add(t.gameObject);
        foreach (GameObject go in created) EngineLoop.Register(go);
        foreach (GameObject go in created) {
            foreach (Component c in go.components.ToArray()) EngineLoop.Added(c);
        }
        return map[original];
    }

    static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map) {
        var go = new GameObject(true);
        go.name = source.name;
        go.tag = source.tag;
        go.layer = source.layer;
        go.activeSelfState = source.activeSelfState;
        map[source] = go;
        foreach (Component c in source.components) {
            if (c.destroyed) continue;
            var copy = (Component)Activator.CreateInstance(c.GetType(), true);
            go.Attach(copy);
            map[c] = copy;
        }
        foreach (Transform child in source.transform.children) {
            Transform ct = CloneTree(child.gameObject, map).transform;
            ct.parentTransform = go.transform;
            go.transform.children.Add(ct);
        }
        return go;
    }

    static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth) {
        for (Type t = source.GetType(); t != null && t != typeof(object); t = t.BaseType) {
            foreach (FieldInfo f in t.GetFields(Fields)) {
                if (!IsSerialized(f)) continue;
                object value = CloneValue(f.GetValue(source), map, depth);
                if (value != Skip) f.SetValue(target, value);
            }
        }
    }

    static bool IsSerialized(FieldInfo f) {
        if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
        return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
    }

    // Engine objects are re-pointed into the clone; lists, arrays and [Serializable] classes are copied by value.
    static object CloneValue(object value, Dictionary<Object, Object> map, int depth) {
        if (value == null || value is string || value.GetType().IsValueType) return value;
        if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
        if (depth > 7) return Skip;
        Type type = value.GetType();
        if (value is Array array) {
            var copy = Array.CreateInstance(type.GetElementType(), array.Length);
            for (int i = 0; i < array.Length; i++) {
                object item = CloneValue(array.GetValue(i), map, depth + 1);
                if (item != Skip) copy.SetValue(item, i);
            }
            return copy;
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
            var copy = (IList)Activator.CreateInstance(type);
            foreach (object item in (IList)value) {
                object element = CloneValue(item, map, depth + 1);
                copy.Add(element == Skip ? null : element);
            }
            return copy;
        }
        if (value is Delegate || !type.IsDefined(typeof(SerializableAttribute), false) || type.Namespace != null && type.Namespace.StartsWith("System")) return Skip;
        object result = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(type, true)
            : RuntimeHelpers.GetUninitializedObject(type);
        CopyFields(value, result, map, depth + 1);
        return result;
    }
}
