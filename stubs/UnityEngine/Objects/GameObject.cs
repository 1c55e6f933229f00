// Stand-in for the Unity engine (UnityEngine): GameObject, a node holding a Transform and components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public sealed class GameObject : Object {
    internal readonly List<Component> components = new List<Component>();
    internal bool activeSelfState = true;
    internal bool keepOnLoad;
    string tagName = "Untagged";

    public GameObject() : this("New Game Object") { }
    public GameObject(string name) : this(name, Type.EmptyTypes) { }

    public GameObject(string name, params Type[] components) {
        EngineLoop.CheckMainThread("Creating a GameObject");
        this.name = name;
        Attach(new Transform());
        EngineLoop.Register(this);
        foreach (Type t in components) AddComponent(t);
    }

    // A bare object for cloning: the caller attaches the components.
    internal GameObject(bool bare) { }

    internal void Attach(Component c) {
        c.owner = this;
        components.Add(c);
    }

    public Transform transform => (Transform)components[0];
    public GameObject gameObject => this;
    /// <summary>
    /// Any int is accepted in this stub, while Unity rejects a layer outside 0 to 31 with an error.
    /// </summary>
    public int layer { get; set; }
    public bool isStatic { get; set; }
    /// <summary>
    /// Any string is stored, and null is stored as "Untagged", unlike Unity, which throws for a tag
    /// that is not defined in the project.
    /// </summary>
    public string tag { get { return tagName; } set { tagName = value ?? "Untagged"; } }
    public bool activeSelf => activeSelfState;
    public bool activeInHierarchy {
        get {
            // A destroyed object gives false in this stub, where Unity throws
            // MissingReferenceException when the property is read.
            if (destroyed) return false;
            for (Transform t = transform; t is not null; t = t.parentTransform) {
                if (!t.gameObject.activeSelfState) return false;
            }
            return true;
        }
    }

    public void SetActive(bool value) {
        // A destroyed object is silently left unchanged in this stub, while Unity throws
        // MissingReferenceException for a call on a destroyed GameObject.
        if (activeSelfState == value || destroyed) return;
        bool before = activeInHierarchy;
        activeSelfState = value;
        if (before != activeInHierarchy) EngineLoop.RefreshTree(this);
    }

    public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

    public Component AddComponent(Type type) {
        if (destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed.");
        if (type == typeof(Transform)) return transform;
        if (type == typeof(RectTransform)) {
            return transform as RectTransform ?? Transform.Upgrade(this);
        }
        if (Attribute.IsDefined(type, typeof(DisallowMultipleComponent), true) && GetComponent(type) != null) {
            Debug.LogWarning("Can't add component '" + type.Name + "' to " + name + " because it is already added.");
            return null;
        }
        foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true)) {
            foreach (Type r in req.types) {
                if (GetComponent(r) == null) AddComponent(r);
            }
        }
        var c = (Component)Activator.CreateInstance(type, true);
        Attach(c);
        EngineLoop.Added(c);
        return c;
    }

    public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
    public Component GetComponent(Type type) => Components(type, false, 0).FirstOrDefault();
    public T[] GetComponents<T>() => Components(typeof(T), false, 0).Cast<T>().ToArray();
    public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)Components(typeof(T), includeInactive, 1).FirstOrDefault();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Components(typeof(T), includeInactive, 1).Cast<T>().ToArray();
    public T GetComponentInParent<T>() => (T)(object)Components(typeof(T), false, -1).FirstOrDefault();

    // Components of this object (depth 0), of it and its descendants (1) or of it and its ancestors (-1).
    IEnumerable<Component> Components(Type type, bool includeInactive, int depth) {
        IEnumerable<Transform> nodes = depth > 0 ? EngineLoop.Tree(transform) : depth < 0 ? Ancestors() : new[] { transform };
        foreach (Transform t in nodes) {
            if (depth != 0 && !includeInactive && !t.gameObject.activeInHierarchy) continue;
            foreach (Component c in t.gameObject.components.ToArray()) {
                if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }
    }

    IEnumerable<Transform> Ancestors() {
        for (Transform t = transform; t is not null; t = t.parentTransform) yield return t;
    }

    public void SendMessage(string methodName, object value = null) {
        foreach (Component c in components.ToArray()) {
            if (c is MonoBehaviour mb && !c.destroyed) Messages.Send(mb, methodName, value);
        }
    }

    // Finds an active object by name, or by a path "a/b/c" from a root.
    public static GameObject Find(string name) {
        if (name == null) return null;
        string trimmed = name.TrimStart('/');
        int slash = trimmed.IndexOf('/');
        foreach (GameObject go in EngineLoop.AllObjects()) {
            if (!go.activeInHierarchy) continue;
            if (slash < 0) {
                if (go.name == trimmed && (!name.StartsWith("/") || go.transform.parent == null)) return go;
            } else if (go.transform.parent == null && go.name == trimmed.Substring(0, slash)) {
                Transform t = go.transform.Find(trimmed.Substring(slash + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
        }
        return null;
    }
}
