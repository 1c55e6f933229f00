// Stand-in for the Unity engine (UnityEngine): collider and collision holders (no physics runs; nothing collides).
namespace UnityEngine;

public class Collider : Component { }

public class Collision { }

public class Collider2D : Behaviour { }

public class Collision2D { }

public class Joint2D : Behaviour { }
