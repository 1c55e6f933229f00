using Obtanix.Gestures;
using Obtanix.Milero;
using Obtanix.Milero.AssetBundleScripts.Routing;
using Obtanix.Milero.Scenes;
using Obtanix.Milero.Scenes.Main;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Obtanix.Tests
{
    // Parts of the Main scene, added under a root built with Scene.Root.
    public static class MainScenes
    {
        // AppMain, kept across scene loads as the Initialize scene leaves it.
        public static AppMain App()
        {
            return new GameObject("AppMain").AddComponent<AppMain>();
        }

        // GPS over a TestGpsManager standing at the given place.
        public static TestGpsManager Gps(this GameObject root, double latitude, double longitude)
        {
            var gps = root.Child("GPS").Add<GPS>();
            var manager = gps.gameObject.Add<TestGpsManager>("latitude", latitude, "longitude", longitude);
            gps.Manager = manager;
            manager.Initialize();
            return manager;
        }

        // The event camera (drag rotator, gyro rotator too when asked, pinch) and the render camera with its effects.
        public static CameraController CameraRig(this GameObject root, bool gyro = false)
        {
            var render = root.Child("RenderCamera");
            var renderCamera = render.Add<Camera>();
            render.Add<ColorCorrectionRamp>();
            render.Add<ColorCorrectionCurves>();
            render.Add<Grayscale>();
            var eventCamera = root.Child("EventCamera");
            var gestures = eventCamera.Add<GestureManager>();
            var pinch = eventCamera.Add<PinchGesture>();
            if (gyro) eventCamera.Add<GyroCameraRotator>();
            eventCamera.Add<DragCameraRotator>("gestureManager", gestures);
            return eventCamera.Add<CameraController>("renderCamera", renderCamera, "pinchGesture", pinch);
        }

        // MainScene with its player, the routing agent on a route through the given points, and the terrain manager.
        // MainScene's Start, which propagates a loaded road section, is held back.
        public static MainScene Walk(this GameObject root, params Vector3[] route)
        {
            var player = root.Child("Player").Add<PlayerTranslator>();
            var scene = root.Child("MainScene").Add<MainScene>("player", player, "m_Enabled", false);
            root.Child("Terrain").Add<TerrainManager>();
            var routeObject = root.Child("Route");
            routeObject.Add<Route>();
            var group = routeObject.Child("Group").Add<RouteNodeGroup>();
            for (var i = 0; i < route.Length; i++) group.gameObject.Child("Node" + i).Add<RouteNode>().transform.position = route[i];
            root.Child("RoutingAgent").Add<RoutingAgent>("route", routeObject.GetComponent<Route>());
            return scene;
        }
    }
}
