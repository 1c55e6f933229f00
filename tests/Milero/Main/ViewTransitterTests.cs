using System.Linq;
using Obtanix.Milero.Scenes.Main;
using Obtanix.Milero.UI;
using UniRx;
using UnityEngine;
using Xunit;

namespace Obtanix.Tests.Milero.Main
{
    public class ViewTransitterTests
    {
        [Fact]
        public void ShowsOnlyTheTargetViewBehindTheFadeAndRendersWhileTheWorldViewShows()
        {
            using (var host = Start.Main(35.5474, 139.7128))
            {
                Assert.Equal(ViewId.View3D, ViewTransitter.CurrentId);
                var render = CameraController.Instance.Get<Camera>("renderCamera");
                var mapView = MapView.Instance;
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
}
