// Stand-in for the Unity engine (UnityEngine): HostInput is not Unity API. It is the device whose readings the host
// sets between frames; Input reads them. Key and button "down"/"up" states last for the next frame only.
using System;
using System.Collections.Generic;

namespace UnityEngine;

/// <summary>
/// SetKey stages a change only when it alters held, so a repeated press or release adds nothing;
/// BeginFrame moves staged changes into down and up, and EndFrame empties them. BeginFrame also
/// moves Input.location from Initializing to Running or Failed according to LocationEnabledByUser,
/// and fails a running service once that turns false.
/// </summary>
public static class HostInput {
    internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
    internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
    internal static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
    static readonly HashSet<KeyCode> nextDown = new HashSet<KeyCode>();
    static readonly HashSet<KeyCode> nextUp = new HashSet<KeyCode>();

    public static Vector3 MousePosition { get; set; }
    public static Touch[] Touches { get; set; } = new Touch[0];
    public static Vector3 Acceleration { get; set; }
    public static Quaternion GyroAttitude { get; set; }
    public static float TrueHeading { get; set; }
    public static float MagneticHeading { get; set; }
    public static bool LocationEnabledByUser { get; set; }
    public static LocationInfo Location { get; private set; }

    static double lastFix;

    // Seconds since 1970 for sensor timestamps.
    internal static double Timestamp => (DateTime.UtcNow - DateTime.UnixEpoch).TotalSeconds;

    static HostInput() { Reset(); }

    // Presses (true) or releases (false) a key or mouse button (KeyCode.Mouse0..2).
    public static void SetKey(KeyCode key, bool pressed) {
        if (pressed && held.Add(key)) nextDown.Add(key);
        if (!pressed && held.Remove(key)) nextUp.Add(key);
    }

    // Each fix gets a new, strictly increasing timestamp.
    public static void SetLocation(double latitude, double longitude, double altitude = 0, float horizontalAccuracy = 5f, float verticalAccuracy = 5f) {
        Location = new LocationInfo {
            latitude = (float)latitude,
            longitude = (float)longitude,
            altitude = (float)altitude,
            horizontalAccuracy = horizontalAccuracy,
            verticalAccuracy = verticalAccuracy,
            timestamp = lastFix = Math.Max(Timestamp, lastFix + 0.001),
        };
    }

    internal static void BeginFrame() {
        down.Clear();
        up.Clear();
        down.UnionWith(nextDown);
        up.UnionWith(nextUp);
        nextDown.Clear();
        nextUp.Clear();
        LocationService loc = Input.location;
        if (loc.status == LocationServiceStatus.Initializing) {
            loc.status = LocationEnabledByUser ? LocationServiceStatus.Running : LocationServiceStatus.Failed;
        } else if (loc.status == LocationServiceStatus.Running && !LocationEnabledByUser) {
            loc.status = LocationServiceStatus.Failed;
        }
    }

    internal static void EndFrame() {
        down.Clear();
        up.Clear();
    }

    internal static void Reset() {
        held.Clear();
        down.Clear();
        up.Clear();
        nextDown.Clear();
        nextUp.Clear();
        MousePosition = Vector3.zero;
        Touches = new Touch[0];
        Acceleration = new Vector3(0f, -1f, 0f);
        GyroAttitude = Quaternion.identity;
        TrueHeading = MagneticHeading = 0f;
        LocationEnabledByUser = false;
        Location = default(LocationInfo);
        Input.location.Stop();
        Input.gyro.enabled = false;
        Input.compass.enabled = false;
    }
}
