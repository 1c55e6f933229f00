// Stand-in for the Unity engine (UnityEngine): Physics and Rigidbody holders (no physics runs; a raycast hits nothing).
namespace UnityEngine;

public struct RaycastHit {
    public Vector3 point { get; set; }
}

public static class Physics {
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
        hitInfo = default(RaycastHit);
        return false;
    }
}

public class Rigidbody : Component {
    public Vector3 velocity { get; set; }
    public Vector3 angularVelocity { get; set; }

    public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { }
}
