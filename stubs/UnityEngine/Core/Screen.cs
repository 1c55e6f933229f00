// Stand-in for the Unity engine (UnityEngine): Screen, a settable display (default 1080x1920 portrait).
namespace UnityEngine;

public enum ScreenOrientation {
    Unknown = 0,
    Portrait = 1,
    PortraitUpsideDown = 2,
    LandscapeLeft = 3,
    LandscapeRight = 4,
    AutoRotation = 5,
    Landscape = 3,
}

public sealed class SleepTimeout {
    public const int NeverSleep = -1;
    public const int SystemSetting = -2;
}

public static class Screen {
    public static int width { get; set; }
    public static int height { get; set; }
    static ScreenOrientation current;

    // Set to AutoRotation, it goes on reporting the orientation the screen is in, as on a device.
    public static ScreenOrientation orientation {
        get { return current; }
        set { if (value != ScreenOrientation.AutoRotation) current = value; }
    }
    public static bool autorotateToPortrait { get; set; }
    public static bool autorotateToPortraitUpsideDown { get; set; }
    public static bool autorotateToLandscapeLeft { get; set; }
    public static bool autorotateToLandscapeRight { get; set; }
    public static int sleepTimeout { get; set; }

    static Screen() { Reset(); }

    internal static void Reset() {
        width = 1080;
        height = 1920;
        current = ScreenOrientation.Portrait;
        autorotateToPortrait = autorotateToPortraitUpsideDown = autorotateToLandscapeLeft = autorotateToLandscapeRight = true;
        sleepTimeout = SleepTimeout.SystemSetting;
    }
}
