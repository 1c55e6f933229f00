using Obtanix.Gestures;
using Obtanix.Milero;
using Obtanix.Milero.AssetBundleScripts.Routing;
using Obtanix.Milero.Scenes;
using Obtanix.Milero.Scenes.Main;
using Obtanix.Milero.Scenes.Main.UI;
using Obtanix.Milero.UI;
using UnityEngine;
using UnityEngine.UI;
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
            gps.gameObject.Add<WalkableMobileGpsManager>();
            gps.Manager = manager;
            manager.Initialize();
            return manager;
        }

        // The 2D map view (map camera, UI camera, location icons under a canvas), the 3D world view, the fade and the
        // view transitter over them.
        public static MapView Views(this GameObject root)
        {
            var fade = root.Child("Fade");
            var fader = fade.Child("Fader", false).Add<Fader>();
            fade.Add<Fade>("prefab", fader);
            var map = root.Child("MapView");
            var canvas = map.Child("MapCanvas");
            canvas.Add<Canvas>();
            var icon = canvas.Child("GpsLocationIcon");
            var gpsIcon = icon.Add<GpsLocationIcon>("wave", icon.Child("Wave").Add<CanvasGroup>(), "horizontalAccuracyImage", icon.Child("Accuracy").Add<Image>());
            var mapCamera = map.Child("MapCamera").Add<MapCamera>("eventListener", canvas.Add<MapEventListener>());
            mapCamera.Camera.orthographic = true;
            mapCamera.transform.position = new Vector3(0f, 100f, 0f);
            mapCamera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            var controller = map.Child("MapController").Add<MapController>("mapCameraController", mapCamera, "uiCamera", map.Child("UICamera").Add<Camera>(),
                "mapAssetParent", map.Child("MapAssets").transform, "locationIcon", gpsIcon, "virtualLocationIcon", canvas.Child("VirtualLocationIcon").transform,
                "mapCanvas", canvas.GetComponent<Canvas>(), "bgImage", canvas.Child("Bg").Add<Image>());
            root.Child("WorldView").Add<WorldView>();
            root.Child("ViewTransitter").Add<ViewTransitter>();
            return map.Add<MapView>("mapController", controller);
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
