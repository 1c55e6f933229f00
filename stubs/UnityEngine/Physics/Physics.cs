// Stand-in for the Unity engine (UnityEngine): Physics and Rigidbody. No forces or motion: each fixed step sends
// OnTriggerEnter/Stay/Exit for overlapping collider bounds, and a raycast hits the nearest collider bounds it crosses.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public struct RaycastHit {
    public Vector3 point { get; set; }
    public float distance { get; set; }
    public Collider collider { get; set; }
}

public static class Physics {
    static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

    // The nearest enabled collider on a layer of the mask whose bounds the ray enters (not one the origin is inside).
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
        hitInfo = default(RaycastHit);
        Vector3 d = direction.normalized;
        foreach (Collider c in Object.FindObjectsOfType<Collider>()) {
            if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
            Bounds b = c.bounds;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int a = 0; a < 3; a++) {
                if (d[a] == 0f) {
                    if (origin[a] < b.min[a] || origin[a] > b.max[a]) exit = -1f;
                    continue;
                }
                float t1 = (b.min[a] - origin[a]) / d[a], t2 = (b.max[a] - origin[a]) / d[a];
                enter = Mathf.Max(enter, Mathf.Min(t1, t2));
                exit = Mathf.Min(exit, Mathf.Max(t1, t2));
            }
            if (enter < 0f || enter > exit || enter > maxDistance || hitInfo.collider != null && enter >= hitInfo.distance) continue;
            hitInfo = new RaycastHit { point = origin + d * enter, distance = enter, collider = c };
        }
        return hitInfo.collider != null;
    }

    // After FixedUpdate: pairs with a trigger and a rigidbody whose bounds overlap.
    internal static void Step() {
        var all = Object.FindObjectsOfType<Collider>().Where(c => c.enabled).Select(c => (c, c.bounds, c.attachedRigidbody)).ToArray();
        var now = new HashSet<(Collider, Collider)>();
        for (int i = 0; i < all.Length; i++) {
            for (int j = i + 1; j < all.Length; j++) {
                var (a, ba, ra) = all[i];
                var (b, bb, rb) = all[j];
                if (!a.isTrigger && !b.isTrigger || ra == null && rb == null || ra == rb || a.gameObject == b.gameObject) continue;
                if (Overlap(ba, bb)) now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
            }
        }
        foreach (var p in touching) {
            if (!now.Contains(p)) Send(p, "OnTriggerExit");
        }
        foreach (var p in now) Send(p, touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
        touching = now;
    }

    static bool Overlap(Bounds a, Bounds b) {
        for (int i = 0; i < 3; i++) {
            if (a.min[i] > b.max[i] || b.min[i] > a.max[i]) return false;
        }
        return true;
    }

    // To the scripts of each collider's object with the other collider.
    static void Send((Collider a, Collider b) p, string message) {
        p.a.gameObject.SendMessage(message, p.b);
        p.b.gameObject.SendMessage(message, p.a);
    }
}

public class Rigidbody : Component {
    [SerializeField] bool m_IsKinematic;

    public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
    public Vector3 velocity { get; set; }
    public Vector3 angularVelocity { get; set; }

    public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { }
}
