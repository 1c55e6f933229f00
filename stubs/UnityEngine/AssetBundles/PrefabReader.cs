// Stand-in for the Unity engine (UnityEngine): reads the GameObject (prefab) and AnimatorController assets of a
// bundle (format in AssetBundle.cs). A prefab is a bare tree, not registered with the frame loop and not awake.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine;

internal sealed class PrefabReader {
    const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    readonly Func<string, IEnumerable<Object>> assetsNamed;
    readonly List<Action> assetRefs = new List<Action>();
    List<Action> objectRefs;
    List<(string id, GameObject go)> objects;

    internal PrefabReader(Func<string, IEnumerable<Object>> assetsNamed) { this.assetsNamed = assetsNamed; }

    internal GameObject ReadPrefab(JsonElement e) {
        objects = new List<(string, GameObject)>();
        objectRefs = new List<Action>();
        GameObject root = ReadObject(e, null);
        objectRefs.ForEach(set => set());
        return root;
    }

    // Sets the {"asset":...} references once every asset of the bundle exists.
    internal void ResolveAssets() { assetRefs.ForEach(set => set()); }

    GameObject ReadObject(JsonElement e, Transform parent) {
        var go = new GameObject(true);
        go.Attach(new Transform());
        Transform t = go.transform;
        if (parent != null) {
            t.parentTransform = parent;
            parent.children.Add(t);
        }
        go.name = e.TryGetProperty("name", out JsonElement v) ? v.GetString() : "";
        if (e.TryGetProperty("active", out v)) go.activeSelfState = v.GetBoolean();
        if (e.TryGetProperty("tag", out v)) go.tag = v.GetString();
        if (e.TryGetProperty("layer", out v)) go.layer = v.GetInt32();
        if (e.TryGetProperty("position", out v)) t.localPosition = (Vector3)Convert(v, typeof(Vector3));
        if (e.TryGetProperty("rotation", out v)) t.localRotation = (Quaternion)Convert(v, typeof(Quaternion));
        if (e.TryGetProperty("scale", out v)) t.localScale = (Vector3)Convert(v, typeof(Vector3));
        objects.Add((e.TryGetProperty("id", out v) ? v.GetString() : null, go));
        if (e.TryGetProperty("components", out v)) {
            foreach (JsonElement c in v.EnumerateArray()) {
                // An unknown type throws here; Unity loads such a component as a missing script
                // and warns.
                var component = (Component)Activator.CreateInstance(FindType(c.GetProperty("type").GetString(), typeof(Component)), true);
                go.Attach(component);
                if (!c.TryGetProperty("fields", out JsonElement fields)) continue;
                foreach (JsonProperty f in fields.EnumerateObject()) SetField(component, f.Name, f.Value);
            }
        }
        // Required components that are not listed, as AddComponent adds them.
        for (int i = 1; i < go.components.Count; i++) {
            foreach (RequireComponent req in go.components[i].GetType().GetCustomAttributes(typeof(RequireComponent), true)) {
                foreach (Type r in req.types) {
                    if (go.GetComponent(r) == null) go.Attach((Component)Activator.CreateInstance(r, true));
                }
            }
        }
        if (e.TryGetProperty("children", out v)) {
            foreach (JsonElement child in v.EnumerateArray()) ReadObject(child, t);
        }
        return go;
    }

    internal static RuntimeAnimatorController ReadController(JsonElement e) {
        var states = e.GetProperty("states").EnumerateArray()
            .Select(s => (s.GetProperty("name").GetString(), s.TryGetProperty("length", out JsonElement l) ? l.GetSingle() : 1f)).ToArray();
        int Index(JsonElement s) {
            int i = Array.FindIndex(states, x => x.Item1 == s.GetString());
            return i >= 0 ? i : throw new InvalidOperationException("unknown state " + s);
        }
        var c = new RuntimeAnimatorController { states = states };
        if (e.TryGetProperty("transitions", out JsonElement list)) {
            c.transitions = list.EnumerateArray().Select(t => (Index(t.GetProperty("from")), Index(t.GetProperty("to")),
                t.TryGetProperty("bool", out JsonElement p) ? p.GetString() : null,
                !t.TryGetProperty("value", out JsonElement v) || v.GetBoolean(),
                t.TryGetProperty("exitTime", out JsonElement x) && x.GetBoolean())).ToArray();
        }
        if (e.TryGetProperty("behaviours", out list)) {
            c.behaviours = list.EnumerateArray().Select(b => FindType(b.GetString(), typeof(StateMachineBehaviour))).ToArray();
        }
        return c;
    }

    static Type FindType(string name, Type baseType) {
        foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
            Type t = assembly.GetType(name);
            if (t != null && baseType.IsAssignableFrom(t)) return t;
        }
        throw new InvalidOperationException("unknown " + baseType.Name + " type " + name);
    }

    void SetField(object target, string name, JsonElement value) {
        for (Type t = target.GetType(); t != null; t = t.BaseType) {
            FieldInfo f = t.GetField(name, Fields);
            // A public field marked NonSerialized is still set here; Unity never serializes it.
            if (f == null || !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
            Value(value, f.FieldType, x => f.SetValue(target, x));
            return;
        }
        // This stub throws; Unity ignores saved data for a field that no longer exists.
        throw new InvalidOperationException(target.GetType() + " has no serialized field " + name);
    }

    // Gives set the value now, or for a reference once the referenced object exists.
    void Value(JsonElement v, Type t, Action<object> set) {
        if (v.ValueKind == JsonValueKind.Object) {
            if (v.TryGetProperty("ref", out JsonElement r)) {
                string id = r.GetString();
                objectRefs.Add(() => set(Pick(objects.Where(o => o.id == id).Concat(objects.Where(o => o.go.name == id)).Select(o => o.go), t, id)));
            } else {
                string asset = v.GetProperty("asset").GetString();
                assetRefs.Add(() => set(Pick(assetsNamed(asset), t, asset)));
            }
        } else if (v.ValueKind == JsonValueKind.Array && (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))) {
            Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
            IList list = t.IsArray ? Array.CreateInstance(et, v.GetArrayLength()) : (IList)Activator.CreateInstance(t);
            int i = 0;
            foreach (JsonElement item in v.EnumerateArray()) {
                int k = i++;
                if (!t.IsArray) list.Add(et.IsValueType ? Activator.CreateInstance(et) : null);
                Value(item, et, x => list[k] = x);
            }
            set(list);
        } else {
            set(Convert(v, t));
        }
    }

    // The first candidate that a field of type t takes: the object itself, or a GameObject's component of type t.
    static Object Pick(IEnumerable<Object> candidates, Type t, string name) {
        foreach (Object o in candidates) {
            Object r = o is GameObject go && !t.IsInstanceOfType(go) ? go.GetComponent(t) : o;
            if (t.IsInstanceOfType(r)) return r;
        }
        // A reference with no match throws here; Unity leaves the field null.
        throw new InvalidOperationException("no " + t.Name + " '" + name + "' to reference");
    }

    static object Convert(JsonElement v, Type t) {
        switch (v.ValueKind) {
            case JsonValueKind.Null: return null;
            case JsonValueKind.True:
            case JsonValueKind.False: return v.GetBoolean();
            case JsonValueKind.String: return t.IsEnum ? Enum.Parse(t, v.GetString()) : v.GetString();
            case JsonValueKind.Number: return t.IsEnum ? Enum.ToObject(t, v.GetInt64()) : System.Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
        }
        float[] f = v.EnumerateArray().Select(x => x.GetSingle()).ToArray();
        if (t == typeof(Vector2)) return new Vector2(f[0], f[1]);
        if (t == typeof(Vector3)) return new Vector3(f[0], f[1], f[2]);
        if (t == typeof(Color)) return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1f);
        if (t == typeof(Quaternion)) return f.Length > 3 ? new Quaternion(f[0], f[1], f[2], f[3]) : Quaternion.Euler(f[0], f[1], f[2]);
        throw new InvalidOperationException("can't set a " + t.Name + " from " + v);
    }
}
