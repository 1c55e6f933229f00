// Stand-in for the Unity engine (UnityEngine): Camera.
namespace UnityEngine;

public class Camera : Behaviour {
}
