using Obtanix.Milero;
using Obtanix.Milero.Scenes.Main;
using Obtanix.Milero.Scenes.Main.UI;
using UnityEngine;
using Xunit;

namespace Obtanix.Tests.Milero.Main
{
    public class MapCameraTests
    {
        public MapCameraTests()
        {
            EngineLoop.Reset();
        }

        [Fact]
        public void FollowsTheGpsWhileAutoGpsTraceIsOnAndADragStopsIt()
        {
            var root = Scene.Root("Main");
            var gps = root.Child("GPS").Add<GPS>();
            var testGps = gps.gameObject.Add<TestGpsManager>("latitude", 35.60, "longitude", 139.70);
            var listener = root.Child("MapEvents").Add<MapEventListener>();
            var cameraObject = root.Child("MapCamera");
            cameraObject.transform.position = new Vector3(0f, 100f, 0f);
            cameraObject.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            var mapCamera = cameraObject.Add<MapCamera>("eventListener", listener);
            mapCamera.Camera.orthographic = true;
            root.SetActive(true);
            gps.Manager = testGps;
            testGps.Initialize();

            mapCamera.AutoGpsTrace.Value = true;
            EngineLoop.Step();
            var at = GPS.CurrentWorldPosition;
            Assert.Equal(new Vector3(at.x, 100f, at.z), mapCamera.Position);
            testGps.Move(new Vector3(30f, 0f, -20f));
            EngineLoop.Step();
            Assert.Equal(new Vector3(at.x + 30f, 100f, at.z - 20f), mapCamera.Position);

            // Dragging the map 192 pixels right moves the camera one unit west and stops the tracing.
            HostInput.MousePosition = new Vector3(500f, 500f);
            HostInput.SetKey(KeyCode.Mouse0, true);
            EngineLoop.Step();
            HostInput.MousePosition = new Vector3(692f, 500f);
            EngineLoop.Step();
            Assert.False(mapCamera.AutoGpsTrace.Value);
            var dragged = mapCamera.Position;
            Assert.Equal(at.x + 29f, dragged.x, 2);
            testGps.Move(new Vector3(100f, 0f, 0f));
            EngineLoop.Step();
            Assert.Equal(dragged, mapCamera.Position);
        }
    }
}
