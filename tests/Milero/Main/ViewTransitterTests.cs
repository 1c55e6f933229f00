using System.Linq;
using Obtanix.Milero;
using Obtanix.Milero.Scenes.Main;
using Obtanix.Milero.UI;
using UniRx;
using UnityEngine;
using Xunit;

namespace Obtanix.Tests.Milero.Main
{
    public class ViewTransitterTests
    {
        public ViewTransitterTests()
        {
            EngineLoop.Reset();
            PlayerPrefs.DeleteAll();
        }

        [Fact]
        public void ShowsOnlyTheTargetViewBehindTheFadeAndRendersWhileTheWorldViewShows()
        {
            MainScenes.App();
            var root = Scene.Root("Main");
            root.Gps(35.6391, 139.7402);
            root.Walk(GpsInfo.GetWorldPosition(35.6420, 139.7402), GpsInfo.GetWorldPosition(35.6360, 139.7402));
            var render = root.CameraRig().Get<Camera>("renderCamera");
            var mapView = root.Views();
            root.SetActive(true);
            EngineLoop.Step();
            var worldView = WorldView.Instance;

            var covered = false;
            var states = Frames.Collect(ViewTransitter.Transition(ViewId.View2D).Do(x =>
            {
                if (x.State == TransitState.Transitting) covered = Object.FindObjectOfType<Fader>().GetComponent<CanvasGroup>().alpha == 1f;
            }));
            Assert.Equal(new[] { TransitState.BeginEffect, TransitState.Transitting, TransitState.EndEffect }, states.Select(x => x.State));
            Assert.True(covered);
            EngineLoop.Step();
            Assert.Null(Object.FindObjectOfType<Fader>());
            Assert.Equal(ViewId.View2D, ViewTransitter.CurrentId);
            Assert.True(mapView.Visible);
            Assert.False(worldView.Visible);
            Assert.False(render.enabled);

            Frames.Collect(ViewTransitter.Transition(ViewId.View3D));
            Assert.False(mapView.Visible);
            Assert.True(worldView.Visible);
            Assert.True(render.enabled);
        }
    }
}
