using Obtanix.Milero;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Obtanix.Tests
{
    public class SensorTests
    {
        public SensorTests()
        {
            EngineLoop.Reset();
        }

        [Fact]
        public void SensorTestShowsAccuracyAccelerationAndTheStepAfterAFrame()
        {
            HostInput.LocationEnabledByUser = true;
            // Horizontal accuracy 12 and vertical accuracy 8 should come back as the H scale on x
            // and the V scale on z.
            HostInput.SetLocation(35.6197, 139.7397, 0, 12f, 8f);
            HostInput.Acceleration = new Vector3(0f, -1.2f, 0f);
            var root = Scene.Root("SensorTest");
            var text = root.Child("Text").Add<Text>();
            var h = root.Child("H").transform;
            var v = root.Child("V").transform;
            var lines = new Material();
            root.Add<SensorTest.Test>("H", h, "V", v, "text", text, "gps", root.Child("GPS").Add<GPS>(),
                "mobileGpsManager", root.Child("MobileGps").Add<MobileGpsManager>(), "lineMat", lines);
            root.SetActive(true);

            EngineLoop.Step();

            // The magnitude of (0, -1.2, 0) is 1.2.
            Assert.Equal("HorizontalAccuracy : 12\nVerticalAccuracy : 8\nAcceleration : " + new Vector3(0f, -1.2f, 0f) +
                "\nAcceleration Magnitude : 1.2\nvalue : 0\n-----Stepped-----", text.text);
            Assert.Equal(12f, h.localScale.x);
            Assert.Equal(8f, v.localScale.z);
            // The graphs are drawn after the frame's cameras, the red one last.
            Assert.Equal(Color.red, lines.color);
            // GPS reports itself initialized only after a second frame.
            EngineLoop.Step();
            Assert.True(GPS.IsInitialized);
        }
    }
}
