/*
 * Checks the Main scene's camera rig: a mouse drag hands yaw control from the gyro rotator to the
 * drag rotator once it goes far enough, and a two-finger pinch changes the field of view of both
 * its cameras within limits. Two helpers feed touches or mouse positions, each followed by one
 * engine step.
 */
using Obtanix.Example;
using Obtanix.Milero.Scenes.Main;
using UnityEngine;
using Xunit;

namespace Obtanix.Tests.Milero.Main
{
    public class CameraControllerTests
    {
        public CameraControllerTests()
        {
            EngineLoop.Reset();
            PlayerPrefs.DeleteAll();
        }

        static void Touch(params float[] xs)
        {
            var touches = new Touch[xs.Length];
            // Fingers get ids 0, 1 and so on in argument order and all lie on one row, so their
            // spread is the difference of their x values.
            for (var i = 0; i < xs.Length; i++) touches[i] = new Touch { fingerId = i, position = new Vector2(xs[i], 900f) };
            HostInput.Touches = touches;
            EngineLoop.Step();
        }

        static void DragTo(float x)
        {
            HostInput.MousePosition = new Vector3(x, 600f);
            EngineLoop.Step();
        }

        [Fact]
        public void DragTakesOverPastThirtyDegreesAndPinchZoomsWithinLimits()
        {
            var root = MainSceneBuilder.Node("Main", null);
            var controller = MainSceneBuilder.CameraRig(root);
            var eventCamera = controller.gameObject;
            var gyro = eventCamera.GetComponent<GyroCameraRotator>();
            var drag = eventCamera.GetComponent<DragCameraRotator>();
            var render = controller.Get<Camera>("renderCamera").gameObject;
            root.gameObject.SetActive(true);
            EngineLoop.Step();
            Assert.True(gyro.IsActive);

            HostInput.MousePosition = new Vector3(500f, 600f);
            HostInput.SetKey(KeyCode.Mouse0, true);
            EngineLoop.Step();
            // A small drag either way counts only its few degrees.
            DragTo(510f);
            Assert.True(gyro.IsActive);
            // 510 and then 440 lie on both sides of the 500 start; neither is far enough to leave
            // the gyro in charge.
            DragTo(440f);
            Assert.True(gyro.IsActive);
            DragTo(380f);
            Assert.True(drag.IsActive);
            Assert.False(gyro.IsActive);
            DragTo(330f);
            Assert.Equal(15f, eventCamera.transform.eulerAngles.y, 3);
            HostInput.SetKey(KeyCode.Mouse0, false);

            var cameras = new[] { eventCamera.GetComponent<Camera>(), render.GetComponent<Camera>() };
            Assert.All(cameras, c => Assert.Equal(50f, c.fieldOfView));
            // The spread goes 400, 600, 900, then 800 pixels; the asserted angles fit 0.2 degrees
            // per pixel: 50 - 40 = 10, held at the 10 limit, then 10 + 20 = 30.
            Touch(300f, 700f);
            Touch(200f, 800f);
            Assert.All(cameras, c => Assert.Equal(10f, c.fieldOfView));
            Touch(100f, 1000f);
            Assert.All(cameras, c => Assert.Equal(10f, c.fieldOfView));
            Touch(150f, 950f);
            Assert.All(cameras, c => Assert.Equal(30f, c.fieldOfView, 3));
        }
    }
}
