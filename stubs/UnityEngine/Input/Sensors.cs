// Stand-in for the Unity engine (UnityEngine): the device sensors behind Input (gyroscope, compass, location);
// their readings come from the host through HostInput.
namespace UnityEngine;

public sealed class Gyroscope {
    internal Gyroscope() { }

    public bool enabled { get; set; }
    public Quaternion attitude => HostInput.GyroAttitude;
}

public sealed class Compass {
    internal Compass() { }

    public bool enabled { get; set; }
    public float trueHeading => HostInput.TrueHeading;
    public float magneticHeading => HostInput.MagneticHeading;
}

public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

public struct LocationInfo {
    public float latitude { get; internal set; }
    public float longitude { get; internal set; }
    public float altitude { get; internal set; }
    public float horizontalAccuracy { get; internal set; }
    public float verticalAccuracy { get; internal set; }
    public double timestamp { get; internal set; }
}

// Start() initializes for a frame, then runs (or fails when the user has not enabled location).
public sealed class LocationService {
    internal LocationService() { }

    public bool isEnabledByUser => HostInput.LocationEnabledByUser;
    public LocationServiceStatus status { get; internal set; }
    public LocationInfo lastData => HostInput.Location;

    public void Start() { Start(10f, 10f); }
    public void Start(float desiredAccuracyInMeters) { Start(desiredAccuracyInMeters, 10f); }

    public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters) {
        if (status == LocationServiceStatus.Running) return;
        status = LocationServiceStatus.Initializing;
    }

    public void Stop() { status = LocationServiceStatus.Stopped; }
}
