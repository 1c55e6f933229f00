using Obtanix.Milero.Scenes.Main.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Obtanix.Tests.Milero.Main
{
    public class LocationObjectLayoutTests : System.IDisposable
    {
        readonly GameObject root;
        LocationObjectLayout layout;

        public LocationObjectLayoutTests()
        {
            EngineLoop.Reset();
            // As in the app, UniRx's dispatcher is up before work on other threads reports back to the main thread.
            MainThreadDispatcher.Initialize();
            root = Scene.Root("Main");
        }

        // The layout works out overlaps on another thread.
        public void Dispose()
        {
            var updater = layout.Get<object>("visibilityUpdater");
            Scene.Close(root, () => updater.Get<object>("currentStream") == null);
        }

        [Fact]
        public void HidesLowerPriorityLabelsThatOverlap()
        {
            var mapCamera = root.Child("MapCamera").Add<Camera>("m_Orthographic", true, "m_OrthographicSize", 100f);
            mapCamera.transform.position = new Vector3(0f, 100f, 0f);
            mapCamera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            var uiCamera = root.Child("UICamera").Add<Camera>("m_Orthographic", true, "m_OrthographicSize", 960f);
            layout = root.Child("Labels").Add<LocationObjectLayout>("worldCamera", mapCamera, "uiCamera", uiCamera);
            var prefabs = Scene.Root("Prefabs");
            var prefab = prefabs.Child("Label");
            prefab.Add<LocationLabel>("text", prefab.Child("Text").Add<Text>());
            ((RectTransform)prefab.transform).sizeDelta = new Vector2(200f, 50f);
            root.SetActive(true);

            // A metre on the map is 9.6 pixels on screen: the first two overlap, the third is 480 pixels off.
            var labels = new[] { Label(prefab, layout, "品川宿", 0f, 5f), Label(prefab, layout, "八ツ山", 1f, 3f), Label(prefab, layout, "鈴ヶ森", 50f, 1f) };
            layout.AddRange(labels);
            layout.Deploy();
            Assert.True(EngineLoop.RunUntil(() => labels[0].Visible, 5f));
            Scene.Steps(20);

            Assert.Equal(new[] { true, false, true }, System.Array.ConvertAll(labels, x => x.Visible));
            Assert.Equal(new[] { true, false, true }, System.Array.ConvertAll(labels, x => x.gameObject.activeSelf));
            Assert.Equal(1f, labels[2].GetComponent<CanvasGroup>().alpha);
            Assert.Equal(480f, labels[2].LocationUIPosition.x - labels[0].LocationUIPosition.x, 2);
        }

        static LocationLabel Label(GameObject prefab, LocationObjectLayout layout, string text, float east, float priority)
        {
            var label = Object.Instantiate(prefab).GetComponent<LocationLabel>();
            label.transform.SetParent(layout.transform, false);
            label.Initialize(new LocationLabelData(20, Color.black, new Vector3(east, 0f, 0f), text, priority));
            return label;
        }
    }
}
