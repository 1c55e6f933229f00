/*
 * Starts the Main scene at a location and switches from the 3D view to the 2D view and back. It
 * checks the transition's three states, that a fader fully covers the screen during the switch and
 * is gone afterwards, and that the render camera runs only while the world view shows.
 */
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
                var firstAlpha = -1f;
                // Subscribed before the transition starts, so it catches the first frame in which
                // a Fader exists. First ends the subscription after that one alpha is recorded.
                Observable.EveryUpdate().Select(_ => Object.FindObjectOfType<Fader>()).First(x => x != null)
                    .Subscribe(x => firstAlpha = x.GetComponent<CanvasGroup>().alpha);
                var states = Frames.Collect(ViewTransitter.Transition(ViewId.View2D).Do(x =>
                {
                    // Read at the Transitting notification, where the fader must be fully opaque
                    // so the view swap is hidden.
                    if (x.State == TransitState.Transitting) covered = Object.FindObjectOfType<Fader>().GetComponent<CanvasGroup>().alpha == 1f;
                }));
                Assert.Equal(new[] { TransitState.BeginEffect, TransitState.Transitting, TransitState.EndEffect }, states.Select(x => x.State));
                // The fade starts clear and covers the screen over its half second.
                Assert.InRange(firstAlpha, 0f, 0.5f);
                Assert.True(covered);
                // The fader is checked gone only after one more step.
                EngineLoop.Step();
                Assert.Null(Object.FindObjectOfType<Fader>());
                Assert.Equal(ViewId.View2D, ViewTransitter.CurrentId);
                Assert.True(mapView.Visible);
                Assert.False(worldView.Visible);
                Assert.False(render.enabled);

                // Going back to the 3D view turns the render camera on again.
                Frames.Collect(ViewTransitter.Transition(ViewId.View3D));
                Assert.False(mapView.Visible);
                Assert.True(worldView.Visible);
                Assert.True(render.enabled);
            }
        }
    }
}
