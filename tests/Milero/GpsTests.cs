/*
 * Covers the GPS side: in the Initialize scene the test GPS manager shifts the GPS location and
 * world position together, and the debug transfer buttons move the position at the speed set on
 * their slider. Separately, the walking sensor is fed synthetic accelerometer frames to count
 * steps and tell walking from standing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obtanix.Example;
using Obtanix.Milero;
using Obtanix.Milero.Debugging;
using Obtanix.Milero.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Obtanix.Tests.Milero
{
    public class GpsTests
    {
        public GpsTests()
        {
            EngineLoop.Reset();
            PlayerPrefs.DeleteAll();
        }

        /// <summary>
        /// Both bounds are inclusive.
        /// </summary>
        static void Near(double expected, double actual, double tolerance)
        {
            Assert.InRange(actual, expected - tolerance, expected + tolerance);
        }

        [Fact]
        public void TestManagerMovesTheFacadeAndTheDebugButtonsMoveItAtTheSlidersSpeed()
        {
            // On a desktop the Initialize scene's debug tools use its test GPS.
            Application.platform = RuntimePlatform.LinuxPlayer;
            MenuHost.BuildInitialize(35.6197, 139.7397);
            var debug = DebugManager.Instance.Get<DebugTransferController>("debugTransferController");
            var gps = UnityEngine.Object.FindObjectOfType<GPS>();
            var manager = gps.GetComponent<TestGpsManager>();
            var buttons = new[] { "fowardButton", "backButton", "leftButton", "rightButton" }.Select(x => debug.Get<Button>(x)).ToArray();
            var slider = debug.Get<Slider>("speedSlider");
            EngineLoop.Step();
            // After one step the GPS uses the test manager found on its own object.
            Assert.Same(manager, gps.Manager);
            Assert.True(GPS.IsInitialized);
            var start = GPS.CurrentWorldPosition;

            // 1 km north is 0.008983 degrees of latitude; 1 km east at the origin's latitude 0.011060 of longitude.
            manager.Move(new Vector3(1000f, 0f, 1000f));
            Near(35.6197 + 0.008983, GPS.CurrentLocation.Latitude, 1e-5);
            Near(139.7397 + 0.011060, GPS.CurrentLocation.Longitude, 1e-5);
            // The world position moves by exactly the same vector, within 1 cm.
            Assert.True(Vector3.Distance(start + new Vector3(1000f, 0f, 1000f), GPS.CurrentWorldPosition) < 0.01f);

            slider.value = 0.5f;
            gps.Manager = null;
            debug.Visible = true;
            var before = GPS.CurrentWorldPosition;
            buttons[0].Click();
            // The first click starts forward motion and the second stops it after ten 0.1 s steps,
            // 1 s in all; the extra step shows that nothing moves once stopped.
            for (var i = 0; i < 10; i++) EngineLoop.Step(0.1f);
            buttons[0].Click();
            EngineLoop.Step(0.1f);

            // 0.5 on the slider is 5 m a second: one second forward (north).
            Assert.True(Vector3.Distance(before + new Vector3(0f, 0f, 5f), GPS.CurrentWorldPosition) < 0.02f);
        }

        [Fact]
        public void WalkingSensorCountsStepsAndTellsWalkingFromStanding()
        {
            var sensor = new WalkingSensor();
            var steps = 0;
            sensor.Stepped.Subscribe(_ => steps++);
            // Each frame sets the acceleration, advances the engine, then calls the sensor's
            // Update directly; i restarts at 0 on each call, so every burst begins at the same
            // phase.
            Action<int, float> feed = (frames, swing) =>
            {
                for (var i = 0; i < frames; i++)
                {
                    // Gravity, swinging by `swing` G twice a second while walking.
                    HostInput.Acceleration = new Vector3(0f, -1f - swing * Mathf.Sin(2f * Mathf.PI * 2f * i / 60f), 0f);
                    EngineLoop.Step();
                    sensor.Update();
                }
            };

            feed(60, 0f);
            Assert.Equal(0, steps);
            Assert.False(sensor.IsWalking);

            // 180 frames at 60 a second are 3 s of a 2 Hz swing: 6 steps.
            feed(180, 0.2f);
            Assert.Equal(6, steps);
            Assert.True(sensor.IsWalking);
            Assert.InRange(sensor.CurrentWalkingMetersPerSecond, 1f, 2f);

            feed(180, 0f);
            Assert.False(sensor.IsWalking);
            // After 3 s of standing the speed is exactly zero, not just small.
            Assert.Equal(0f, sensor.CurrentWalkingMetersPerSecond);
        }
    }
}
