// Stand-in for the Unity engine (UnityEngine): Input, read from the device stand-in HostInput.
namespace UnityEngine;

/// <summary>
/// Every reading passes straight through from HostInput, so key and touch state changes only when
/// the host fills it in.
/// </summary>
public static class Input {
    public static Gyroscope gyro { get; } = new Gyroscope();
    public static Compass compass { get; } = new Compass();
    public static LocationService location { get; } = new LocationService();
    public static Vector3 acceleration => HostInput.Acceleration;
    public static Vector3 mousePosition => HostInput.MousePosition;
    public static int touchCount => HostInput.Touches.Length;
    public static Touch[] touches => (Touch[])HostInput.Touches.Clone();

    public static Touch GetTouch(int index) => HostInput.Touches[index];

    public static bool GetKey(KeyCode key) => HostInput.held.Contains(key);
    public static bool GetKeyDown(KeyCode key) => HostInput.down.Contains(key);
    public static bool GetKeyUp(KeyCode key) => HostInput.up.Contains(key);

    public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
    public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
    public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
}
