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

    public Vector3 center { get { return m_Center; } set { m_Center = value; } }
    public Vector3 size { get { return m_Size; } set { m_Size = value; } }
    public override Bounds bounds => WorldBox(m_Center, m_Size);
}

public class SphereCollider : Collider {
    [SerializeField] Vector3 m_Center;
    [SerializeField] float m_Radius = 0.5f;

    public Vector3 center { get { return m_Center; } set { m_Center = value; } }
    public float radius { get { return m_Radius; } set { m_Radius = value; } }

    public override Bounds bounds {
        get {
            Vector3 s = transform.lossyScale;
            float r = m_Radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            return new Bounds(transform.TransformPoint(m_Center), Vector3.one * (2f * r));
        }
    }
}

public class CapsuleCollider : Collider {
    [SerializeField] Vector3 m_Center;
    [SerializeField] float m_Radius = 0.5f;
    [SerializeField] float m_Height = 2f;
    [SerializeField] int m_Direction = 1;

    public Vector3 center { get { return m_Center; } set { m_Center = value; } }
    public float radius { get { return m_Radius; } set { m_Radius = value; } }
    public float height { get { return m_Height; } set { m_Height = value; } }
    public int direction { get { return m_Direction; } set { m_Direction = value; } }

    public override Bounds bounds {
        get {
            Vector3 size = Vector3.one * (2f * m_Radius);
            size[m_Direction] = Mathf.Max(m_Height, 2f * m_Radius);
            return WorldBox(m_Center, size);
        }
    }
}

public class Collision { }

public class Collider2D : Behaviour { }

public class Collision2D { }

public class Joint2D : Behaviour { }
