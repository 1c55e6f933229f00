// Stand-in for the Unity engine (UnityEngine): Transform, the position/rotation/scale hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public enum Space { World, Self }

public class Transform : Component, IEnumerable {
    [SerializeField] internal Vector3 m_LocalPosition;
    [SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
    [SerializeField] Vector3 m_LocalScale = Vector3.one;
    internal Transform parentTransform;
    internal readonly List<Transform> children = new List<Transform>();

    internal Transform() { }

    internal virtual Vector3 GetLocalPosition() => m_LocalPosition;
    internal virtual void SetLocalPosition(Vector3 value) { m_LocalPosition = value; }

    public Vector3 localPosition { get { return GetLocalPosition(); } set { SetLocalPosition(value); } }
    public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = Quaternion.Normalize(value); } }
    public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
    public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

    public Vector3 position {
        get { return parentTransform is null ? localPosition : parentTransform.TransformPoint(localPosition); }
        set { localPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value); }
    }

    public Quaternion rotation {
        get { return parentTransform is null ? m_LocalRotation : parentTransform.rotation * m_LocalRotation; }
        set { localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
    }

    public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

    /// <summary>
    /// Multiplies the scales axis by axis up the chain and ignores rotation. Unity derives
    /// lossyScale from the world matrix, so a rotated child under a non-uniformly scaled parent can
    /// give a different value there.
    /// </summary>
    public Vector3 lossyScale {
        get { return parentTransform is null ? m_LocalScale : Vector3.Scale(parentTransform.lossyScale, m_LocalScale); }
    }

    public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
    public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
    public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

    public Transform parent {
        get { return parentTransform; }
        // Unity logs a warning when a RectTransform is reparented through this property, advising
        // SetParent with worldPositionStays false. This stub reparents without any warning.
        set { SetParent(value, true); }
    }

    public Transform root {
        get {
            Transform t = this;
            while (t.parentTransform is not null) t = t.parentTransform;
            return t;
        }
    }

    public int childCount => children.Count;

    public Transform GetChild(int index) => children[index];

    public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

    public void SetParent(Transform parent) { SetParent(parent, true); }

    public void SetParent(Transform newParent, bool worldPositionStays) {
        if (newParent == parentTransform) return;
        if (newParent is not null && newParent.IsChildOf(this)) {
            Debug.LogError("Cannot make " + name + " a child of its own descendant.");
            return;
        }
        Vector3 wp = position, ws = lossyScale;
        Quaternion wr = rotation;
        bool wasActive = gameObject.activeInHierarchy;
        bool keep = root.gameObject.keepOnLoad;
        Transform oldParent = parentTransform;
        EngineLoop.Notify(this, "OnBeforeTransformParentChanged");
        oldParent?.children.Remove(this);
        parentTransform = newParent;
        newParent?.children.Add(this);
        if (newParent is null) gameObject.keepOnLoad = keep;
        if (worldPositionStays) {
            position = wp;
            rotation = wr;
            localScale = newParent is null ? ws : Divide(ws, newParent.lossyScale);
        }
        if (wasActive != gameObject.activeInHierarchy) EngineLoop.RefreshTree(gameObject);
        EngineLoop.Notify(this, "OnTransformParentChanged");
        if (oldParent is not null) oldParent.gameObject.SendMessage("OnTransformChildrenChanged");
        if (newParent is not null) newParent.gameObject.SendMessage("OnTransformChildrenChanged");
    }

    public bool IsChildOf(Transform parent) {
        for (Transform t = this; t is not null; t = t.parentTransform) {
            if (t == parent) return true;
        }
        return false;
    }

    public Transform Find(string n) {
        Transform t = this;
        foreach (string part in n.Split('/')) {
            Transform next = null;
            foreach (Transform c in t.children) {
                if (c.name == part) {
                    next = c;
                    break;
                }
            }
            if (next == null) return null;
            t = next;
        }
        return t;
    }

    List<Transform> Siblings => parentTransform is not null ? parentTransform.children : EngineLoop.Roots();

    public int GetSiblingIndex() => Siblings.IndexOf(this);

    /// <summary>
    /// Only children are reordered: a root object returns unchanged here, while Unity also reorders
    /// root objects within their scene.
    /// </summary>
    public void SetSiblingIndex(int index) {
        if (parentTransform is null) return;
        List<Transform> list = parentTransform.children;
        list.Remove(this);
        list.Insert(Mathf.Clamp(index, 0, list.Count), this);
    }

    public void SetAsFirstSibling() { SetSiblingIndex(0); }
    public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

    public Vector3 TransformPoint(Vector3 p) {
        Vector3 q = localPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
        return parentTransform is null ? q : parentTransform.TransformPoint(q);
    }

    public Vector3 InverseTransformPoint(Vector3 p) {
        Vector3 q = parentTransform is null ? p : parentTransform.InverseTransformPoint(p);
        return Divide(Quaternion.Inverse(m_LocalRotation) * (q - localPosition), m_LocalScale);
    }

    public Vector3 TransformVector(Vector3 v) {
        Vector3 q = m_LocalRotation * Vector3.Scale(m_LocalScale, v);
        return parentTransform is null ? q : parentTransform.TransformVector(q);
    }

    public Vector3 InverseTransformVector(Vector3 v) {
        Vector3 q = parentTransform is null ? v : parentTransform.InverseTransformVector(v);
        return Divide(Quaternion.Inverse(m_LocalRotation) * q, m_LocalScale);
    }

    public Vector3 TransformDirection(Vector3 d) => rotation * d;
    public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

    public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) { Apply(Quaternion.Euler(eulers), relativeTo); }
    public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) { Apply(Quaternion.AngleAxis(angle, axis), relativeTo); }

    void Apply(Quaternion q, Space relativeTo) {
        if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
        else rotation = q * rotation;
    }

    public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
    public void LookAt(Vector3 worldPosition, Vector3 worldUp = default) {
        if (worldUp == Vector3.zero) worldUp = Vector3.up;
        Vector3 d = worldPosition - position;
        if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, worldUp);
    }

    internal static Vector3 Divide(Vector3 a, Vector3 b) {
        return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
    }

    // Replaces the object's Transform by a RectTransform (AddComponent<RectTransform>).
    internal static RectTransform Upgrade(GameObject go) {
        Transform old = go.transform;
        var rt = new RectTransform();
        rt.owner = go;
        rt.m_LocalRotation = old.m_LocalRotation;
        rt.m_LocalScale = old.m_LocalScale;
        rt.parentTransform = old.parentTransform;
        rt.SetLocalPosition(old.m_LocalPosition);
        if (old.parentTransform is not null) old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = rt;
        foreach (Transform c in old.children) {
            c.parentTransform = rt;
            rt.children.Add(c);
        }
        go.components[0] = rt;
        old.destroyed = true;
        return rt;
    }
}
