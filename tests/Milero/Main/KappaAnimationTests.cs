using Obtanix.Milero.AssetBundleScripts.RoadSections.Section17;
using UniRx;
using UnityEngine;
using Xunit;

namespace Obtanix.Tests.Milero.Main
{
    public class KappaAnimationTests
    {
        // Section 2's decorations hold the kappa beside the road, 80 m on from 六郷の渡し跡 toward 川崎.
        [Fact]
        public void KappaRunsItsCourseWhenItsTriggerComesIntoView()
        {
            using (var host = Start.Main(35.5395, 139.7075))
            {
                var kappa = Object.FindObjectOfType<KappaAnimation>();
                var model = kappa.Get<Transform>("model").gameObject;
                var start = kappa.transform.position;
                var finished = false;
                kappa.Finished.Subscribe(_ => finished = true);
                Assert.False(model.activeSelf);

                // The walker, facing north, turns toward 川崎.
                HostInput.TrueHeading = 204f;
                Assert.True(EngineLoop.RunUntil(() => model.activeSelf, 5f));
                Assert.True(EngineLoop.RunUntil(() => finished, 15f));
                Assert.False(model.activeSelf);
                Assert.Equal(start, kappa.transform.position);
            }
        }
    }
}
