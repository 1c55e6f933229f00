// Stand-in for the Unity engine (UnityEngine): GL, Material, Renderer, RenderTexture and ParticleSystem (nothing is
// drawn; the values are kept). Meshes are blank: a renderer's bounds are a unit cube at its position, scaled by
// lossyScale; the cameras tell it when it becomes visible or invisible.
namespace UnityEngine;

public static class GL {
    public const int LINES = 1;

    public static void PushMatrix() { }
    public static void PopMatrix() { }
    public static void Begin(int mode) { }
    public static void End() { }
    public static void Vertex3(float x, float y, float z) { }
}

public class Material : Object {
    public Color color { get; set; } = Color.white;

    public bool SetPass(int pass) => true;
}

public class Renderer : Component {
    [SerializeField] bool m_Enabled = true;

    public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

    public Bounds bounds {
        get {
            Vector3 s = transform.lossyScale;
            return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
        }
    }
}

public class MeshRenderer : Renderer { }

public class RenderTexture : Texture {
    public RenderTexture(int width, int height, int depth) {
        this.width = width;
        this.height = height;
    }

    public int antiAliasing { get; set; } = 1;
}

public class ParticleSystem : Component {
    MinMaxCurve emissionRate = new MinMaxCurve();

    public EmissionModule emission => new EmissionModule(this);

    // A view of its system: setting rate writes through, as in Unity.
    public struct EmissionModule {
        readonly ParticleSystem system;

        internal EmissionModule(ParticleSystem system) { this.system = system; }

        public MinMaxCurve rate { get { return system.emissionRate; } set { system.emissionRate = value; } }
    }

    public struct MinMaxCurve {
        public float constantMin { get; set; }
        public float constantMax { get; set; }
    }
}
