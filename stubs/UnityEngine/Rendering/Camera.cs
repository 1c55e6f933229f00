// Stand-in for the Unity engine (UnityEngine): Camera, a real perspective or orthographic projection between world,
// viewport and screen points (view space: the camera's position and rotation; depth along its forward). Each frame,
// after LateUpdate, a renderer whose bounds come into any enabled camera's view gets OnBecameVisible (OnBecameInvisible
// when they leave every view), then every enabled camera sends OnPostRender to the scripts of its object.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Camera : Behaviour {
    [SerializeField] float m_FieldOfView = 60f;
    [SerializeField] float m_OrthographicSize = 5f;
    [SerializeField] bool m_Orthographic;
    [SerializeField] float m_NearClipPlane = 0.3f;
    [SerializeField] float m_FarClipPlane = 1000f;
    [SerializeField] float m_Depth;
    [SerializeField] Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
    [SerializeField] RenderTexture m_TargetTexture;

    // The first enabled camera tagged "MainCamera".
    public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

    public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
    public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
    public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
    public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
    public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
    public float depth { get { return m_Depth; } set { m_Depth = value; } }
    public Rect rect { get { return m_Rect; } set { m_Rect = value; } }
    public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }

    public Rect pixelRect {
        get {
            float w = m_TargetTexture != null ? m_TargetTexture.width : Screen.width;
            float h = m_TargetTexture != null ? m_TargetTexture.height : Screen.height;
            return new Rect(m_Rect.x * w, m_Rect.y * h, m_Rect.width * w, m_Rect.height * h);
        }
    }

    public int pixelWidth => (int)pixelRect.width;
    public int pixelHeight => (int)pixelRect.height;
    public float aspect => pixelRect.width / pixelRect.height;

    // Half the view's height and width at depth 1 (perspective) or in units (orthographic).
    Vector2 HalfExtent {
        get {
            float h = m_Orthographic ? m_OrthographicSize : (float)System.Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }
    }

    public Vector3 WorldToViewportPoint(Vector3 position) {
        Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
        Vector2 e = HalfExtent;
        float d = m_Orthographic ? 1f : v.z;
        return new Vector3((v.x / d / e.x + 1f) * 0.5f, (v.y / d / e.y + 1f) * 0.5f, v.z);
    }

    public Vector3 ViewportToWorldPoint(Vector3 position) {
        Vector2 e = HalfExtent;
        float d = m_Orthographic ? 1f : position.z;
        var v = new Vector3((position.x * 2f - 1f) * e.x * d, (position.y * 2f - 1f) * e.y * d, position.z);
        return transform.position + transform.rotation * v;
    }

    public Vector3 WorldToScreenPoint(Vector3 position) {
        Vector3 p = WorldToViewportPoint(position);
        Rect r = pixelRect;
        return new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z);
    }

    public Vector3 ScreenToWorldPoint(Vector3 position) {
        Rect r = pixelRect;
        return ViewportToWorldPoint(new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z));
    }

    static List<Renderer> visible = new List<Renderer>();

    // A corner or the centre of the bounds within the view and between the clip planes.
    bool Sees(Bounds b) {
        for (int i = 0; i < 9; i++) {
            var corner = new Vector3(i & 1, (i >> 1) & 1, i >> 2) * 2f - Vector3.one;
            Vector3 p = WorldToViewportPoint(i == 8 ? b.center : b.center + Vector3.Scale(b.extents, corner));
            if (p.x >= 0f && p.x <= 1f && p.y >= 0f && p.y <= 1f && p.z >= m_NearClipPlane && p.z <= m_FarClipPlane) return true;
        }
        return false;
    }

    internal static void RenderAll() {
        Camera[] cameras = Object.FindObjectsOfType<Camera>().Where(c => c.enabled).OrderBy(c => c.m_Depth).ToArray();
        List<Renderer> seen = Object.FindObjectsOfType<Renderer>().Where(r => r.enabled && cameras.Any(c => c.Sees(r.bounds))).ToList();
        foreach (Renderer r in visible.Except(seen)) r.gameObject.SendMessage("OnBecameInvisible");
        foreach (Renderer r in seen.Except(visible)) r.gameObject.SendMessage("OnBecameVisible");
        visible = seen;
        foreach (Camera c in cameras) {
            foreach (Component s in c.gameObject.components.ToArray()) {
                if (c.enabled && s is MonoBehaviour mb && mb.isActiveAndEnabled) Messages.Send(mb, "OnPostRender");
            }
        }
    }
}
