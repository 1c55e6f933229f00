/*
 * Checks that in the 2D view the map camera follows GPS moves while automatic tracing is on,
 * sitting 100 m above the position. It also checks that a mouse drag pans the camera and turns
 * tracing off, so later GPS moves leave it in place.
 */
using Obtanix.Milero;
using Obtanix.Milero.Scenes.Main;
using UnityEngine;
using Xunit;

namespace Obtanix.Tests.Milero.Main
{
    public class MapCameraTests
    {
        [Fact]
        public void FollowsTheGpsWhileAutoGpsTraceIsOnAndADragStopsIt()
        {
            using (var host = Start.Main(35.5474, 139.7128))
            {
                Frames.Collect(ViewTransitter.Transition(ViewId.View2D));
                var mapCamera = Object.FindObjectOfType<MapCamera>();
                mapCamera.AutoGpsTrace.Value = true;
                var start = GPS.CurrentWorldPosition;
                HostInput.SetLocation(35.5472, 139.7131);
                EngineLoop.Step();
                var at = GPS.CurrentWorldPosition;
                // Makes sure the new fix really moved the world position, so the follow check
                // below is not trivially met.
                Assert.NotEqual(start, at);
                Assert.Equal(new Vector3(at.x, 100f, at.z), mapCamera.Position);

                // Dragging the map 192 pixels right moves the camera 20 m west (the screen's 1920 pixels show 200 m) and
                // stops the tracing.
                HostInput.MousePosition = new Vector3(500f, 500f);
                HostInput.SetKey(KeyCode.Mouse0, true);
                EngineLoop.Step();
                HostInput.MousePosition = new Vector3(692f, 500f);
                EngineLoop.Step();
                Assert.False(mapCamera.AutoGpsTrace.Value);
                var dragged = mapCamera.Position;
                Assert.Equal(at.x - 20f, dragged.x, 2);
                // Back to the starting coordinates: with tracing off, the camera stays where the
                // drag left it.
                HostInput.SetLocation(35.5474, 139.7128);
                EngineLoop.Step();
                Assert.Equal(dragged, mapCamera.Position);
            }
        }
    }
}
