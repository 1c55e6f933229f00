// Stand-in for the Unity engine (UnityEngine): RectTransform, a Transform laid out by anchors, pivot and size.
using System;

namespace UnityEngine;

public sealed class RectTransform : Transform {
    public enum Axis { Horizontal, Vertical }

    [SerializeField] Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
    [SerializeField] Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
    [SerializeField] Vector2 m_AnchoredPosition;
    [SerializeField] Vector2 m_SizeDelta = new Vector2(100f, 100f);
    [SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

    internal RectTransform() { }

    Vector2 ParentSize {
        get { return parentTransform is RectTransform p ? p.rect.size : Vector2.zero; }
    }

    // The point in the parent's local space that anchoredPosition is measured from.
    Vector2 AnchorReference {
        get {
            if (!(parentTransform is RectTransform p)) return Vector2.zero;
            Rect r = p.rect;
            Vector2 a = new Vector2(Mathf.LerpUnclamped(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x), Mathf.LerpUnclamped(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
            return r.min + Vector2.Scale(r.size, a);
        }
    }

    internal override Vector3 GetLocalPosition() {
        Vector2 r = AnchorReference;
        return new Vector3(r.x + m_AnchoredPosition.x, r.y + m_AnchoredPosition.y, m_LocalPosition.z);
    }

    internal override void SetLocalPosition(Vector3 value) {
        Vector2 r = AnchorReference;
        m_AnchoredPosition = new Vector2(value.x - r.x, value.y - r.y);
        m_LocalPosition.z = value.z;
    }

    public Vector2 anchorMin { get { return m_AnchorMin; } set { Resize(ref m_AnchorMin, value); } }
    public Vector2 anchorMax { get { return m_AnchorMax; } set { Resize(ref m_AnchorMax, value); } }
    public Vector2 anchoredPosition { get { return m_AnchoredPosition; } set { m_AnchoredPosition = value; } }
    public Vector2 sizeDelta { get { return m_SizeDelta; } set { Resize(ref m_SizeDelta, value); } }
    public Vector2 pivot { get { return m_Pivot; } set { Resize(ref m_Pivot, value); } }

    // Scripts on this object and below hear OnRectTransformDimensionsChange when the rect changes.
    void Resize(ref Vector2 field, Vector2 value) {
        Rect before = rect;
        field = value;
        if (owner is not null && rect != before) EngineLoop.Notify(this, "OnRectTransformDimensionsChange");
    }

    public Vector3 anchoredPosition3D {
        get { return new Vector3(m_AnchoredPosition.x, m_AnchoredPosition.y, m_LocalPosition.z); }
        set { m_AnchoredPosition = value; m_LocalPosition.z = value.z; }
    }

    public Vector2 offsetMin {
        get { return m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
        set {
            Vector2 max = offsetMax;
            sizeDelta = max - value;
            m_AnchoredPosition = value + Vector2.Scale(m_SizeDelta, m_Pivot);
        }
    }

    public Vector2 offsetMax {
        get { return m_AnchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
        set {
            Vector2 min = offsetMin;
            sizeDelta = value - min;
            m_AnchoredPosition = min + Vector2.Scale(m_SizeDelta, m_Pivot);
        }
    }

    public Rect rect {
        get {
            Vector2 size = m_SizeDelta + Vector2.Scale(ParentSize, m_AnchorMax - m_AnchorMin);
            return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
        }
    }

    /// <summary>
    /// A null array or one with fewer than four elements throws here. Unity instead logs an error
    /// and returns without writing any corner.
    /// </summary>
    public void GetLocalCorners(Vector3[] corners) {
        Rect r = rect;
        corners[0] = new Vector3(r.xMin, r.yMin, 0f);
        corners[1] = new Vector3(r.xMin, r.yMax, 0f);
        corners[2] = new Vector3(r.xMax, r.yMax, 0f);
        corners[3] = new Vector3(r.xMax, r.yMin, 0f);
    }

    public void GetWorldCorners(Vector3[] corners) {
        GetLocalCorners(corners);
        for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
    }
}
