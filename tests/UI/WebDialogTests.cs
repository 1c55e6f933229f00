using Obtanix.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Obtanix.Tests.UI
{
    public class WebDialogTests
    {
        public WebDialogTests()
        {
            EngineLoop.Reset();
        }

        [Fact]
        public void OpensThePageInAWebViewAndClosesOnTheButton()
        {
            var canvas = Scene.Root("Canvas");
            canvas.Add<Canvas>();
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(1080f, 1920f);
            // The prefab stays inactive and serves only as the template that the launcher copies.
            var prefab = canvas.Child("WebDialog", false);
            var container = prefab.Child("WebViewContainer").GetComponent<RectTransform>();
            container.sizeDelta = new Vector2(980f, 1600f);
            var close = prefab.Child("Close").Add<Button>();
            var dialog = prefab.Add<WebDialog>("closeButton", close, "webViewContainer", container);
            var launcher = canvas.Add<WebDialogLauncher>("prefab", dialog);
            canvas.SetActive(true);

            var opened = launcher.Launch("https://news.example/1");
            var view = opened.GetComponent<WebViewObject>();
            Assert.Equal("https://news.example/1", view.Url);
            Assert.True(view.Visible);
            // (1080 - 980) / 2 gives 50 on each side, and (1920 - 1600) / 2 gives 160 at top and
            // bottom.
            Assert.Equal(new[] { 50, 160, 50, 160 }, view.Margins);

            var closed = false;
            opened.Closed.Subscribe(_ => closed = true);
            opened.Get<Button>("closeButton").Click();
            EngineLoop.Step();
            Assert.True(closed);
            // The launched copy is destroyed after the frame while the prefab remains; Unity's ==
            // reports a destroyed object as null.
            Assert.True(opened == null);
            Assert.True(prefab != null);
        }
    }
}
