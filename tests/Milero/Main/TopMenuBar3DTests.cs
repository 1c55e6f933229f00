/*
 * Builds the Main scene's camera rig, a spot container and the world UI. It then presses the 3D
 * top menu bar's colour button four times, recording before each press which of the render
 * camera's three image effects are enabled. The effects must run ramp, curves, grayscale and then
 * ramp again.
 */
using System.Linq;
using Obtanix.Example;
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
            var root = MainSceneBuilder.Node("Main", null);
            var render = MainSceneBuilder.CameraRig(root).Get<Camera>("renderCamera");
            // The world view's spot icons follow the spot container, which the Main scene's world holds.
            MainSceneBuilder.Node("Spots", root, typeof(SpotContainer));
            var colour = MainSceneBuilder.WorldUi(root).GetComponentInChildren<TopMenuBar3D>(true).Get<Button>("colorButton");
            root.gameObject.SetActive(true);
            var effects = new Behaviour[] { render.GetComponent<ColorCorrectionRamp>(), render.GetComponent<ColorCorrectionCurves>(), render.GetComponent<Grayscale>() };

            // Each element is the state seen before its own click. So seen[3] is the state after
            // three clicks, and matching seen[0] shows the cycle has length three.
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
            // Four clicks leave the cycle one step past its start, the state recorded in seen[1],
            // and the controller reports that state as Sepia.
            Assert.Equal(PlayerCameraEffect.Sepia, CameraController.Instance.CurrentEffect);
        }
    }
}
