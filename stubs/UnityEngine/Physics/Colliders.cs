// Stand-in for the Unity engine (UnityEngine): colliders, shapes whose world bounds (an axis-aligned box) Physics
// tests for trigger overlaps and raycasts; Collision and the 2D types stay holders (nothing collides or moves).
namespace UnityEngine;

public class Collider : Component {
    [SerializeField] bool m_Enabled = true;
    [SerializeField] bool m_IsTrigger;

    public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
    public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

    // The AABB of the local shape (centre, size) under the transform.
    public virtual Bounds bounds => WorldBox(Vector3.zero, Vector3.zero);

    protected Bounds WorldBox(Vector3 center, Vector3 size) {
        Vector3 min = Vector3.one * float.PositiveInfinity, max = -min;
        for (int i = 0; i < 8; i++) {
            var corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
            Vector3 p = transform.TransformPoint(center + Vector3.Scale(corner, size));
            for (int a = 0; a < 3; a++) {
                min[a] = Mathf.Min(min[a], p[a]);
                max[a] = Mathf.Max(max[a], p[a]);
            }
        }
        var b = new Bounds();
        b.SetMinMax(min, max);
        return b;
    }
}

public class BoxCollider : Collider {
    [SerializeField] Vector3 m_Center;
    [SerializeField] Vector3 m_Size = Vector3.one;

    public override Bounds bounds => WorldBox(m_Center, m_Size);
}

public class Collision { }

public class Collider2D : Behaviour { }

public class Collision2D { }

public class Joint2D : Behaviour { }
