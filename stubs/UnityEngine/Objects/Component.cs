// Stand-in for the Unity engine (UnityEngine): Component and Behaviour.
using System;

namespace UnityEngine;

public class Component : Object {
    internal GameObject owner;

    public GameObject gameObject => owner;
    public Transform transform => owner?.transform;
    /// <summary>
    /// Any tag name is accepted here through GameObject.tag, while Unity throws for a tag that is
    /// not defined in the project.
    /// </summary>
    public string tag { get { return owner.tag; } set { owner.tag = value; } }

    internal override string GetName() => owner is not null ? owner.name : base.GetName();
    internal override void SetName(string value) { if (owner is not null) owner.name = value; else base.SetName(value); }

    public T GetComponent<T>() => owner.GetComponent<T>();
    public Component GetComponent(Type type) => owner.GetComponent(type);
    public T[] GetComponents<T>() => owner.GetComponents<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
    public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
}

public class Behaviour : Component {
    [SerializeField] bool m_Enabled = true;

    public bool enabled {
        get { return m_Enabled; }
        set {
            if (m_Enabled == value) return;
            m_Enabled = value;
            if (owner is not null && this is MonoBehaviour mb) EngineLoop.Refresh(mb);
        }
    }

    public bool isActiveAndEnabled => m_Enabled && owner is not null && owner.activeInHierarchy;
}
