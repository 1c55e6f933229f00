using System.Linq;
using Obtanix.Milero.Scenes.Main;
using Obtanix.Milero.Scenes.Main.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

namespace Obtanix.Tests.Milero.Main
{
    public class TopMenuBar3DTests
    {
        public TopMenuBar3DTests()
        {
            EngineLoop.Reset();
        }

        [Fact]
        public void ColourButtonCyclesNoneSepiaGrayscale()
        {
            var root = Scene.Root("Main");
            var render = root.CameraRig().Get<Camera>("renderCamera");
            var bar = root.Child("TopMenuBar3D");
            var colour = bar.Child("Colour").Add<Button>();
            bar.Add<TopMenuBar3D>("view2dButton", bar.Child("View2D").Add<Button>(), "colorButton", colour, "spotActiveToggle", bar.Child("Spots").Add<Toggle>());
            root.SetActive(true);
            var effects = new Behaviour[] { render.GetComponent<ColorCorrectionRamp>(), render.GetComponent<ColorCorrectionCurves>(), render.GetComponent<Grayscale>() };

            var seen = Enumerable.Range(0, 4).Select(_ =>
            {
                var on = effects.Select(x => x.enabled).ToArray();
                colour.Click();
                return on;
            }).ToArray();

            Assert.Equal(new[] { true, false, false }, seen[0]);
            Assert.Equal(new[] { false, true, false }, seen[1]);
            Assert.Equal(new[] { false, false, true }, seen[2]);
            Assert.Equal(seen[0], seen[3]);
            Assert.Equal(PlayerCameraEffect.Sepia, CameraController.Instance.CurrentEffect);
        }
    }
}
