using Obtanix.Milero.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Obtanix.Tests.UI
{
    public class ScrollSnapChildToCenterTests
    {
        public ScrollSnapChildToCenterTests()
        {
            EngineLoop.Reset();
        }

        [Fact]
        public void SnapsToTheNearestActiveChildAndEndsQuietlyWithoutOne()
        {
            var root = Scene.Root("Pictures");
            var content = root.Child("Content");
            var first = content.Child("First");
            var second = content.Child("Second");
            second.transform.position = new Vector3(300f, 0f, 0f);
            var hidden = content.Child("Hidden", false);
            // The inactive child lies nearest the origin, so snapping must skip children that
            // aren't active.
            hidden.transform.position = new Vector3(-10f, 0f, 0f);
            root.Add<ScrollRect>("m_Content", content.GetComponent<RectTransform>());
            var snap = root.Add<ScrollSnapChildToCenter>();
            root.SetActive(true);
            var drag = new PointerEventData(null) { delta = new Vector2(-1f, 0f) };

            snap.OnInitializePotentialDrag(drag);
            snap.OnEndDrag(drag);
            // With First at 0 and Second at 300, a small drag snaps to First, not to the hidden
            // child at -10.
            Assert.Same(first.transform, snap.CurrentTarget);

            first.SetActive(false);
            second.SetActive(false);
            snap.OnInitializePotentialDrag(drag);
            snap.OnEndDrag(drag);
            // With no active child left, the target becomes null and nothing throws.
            Assert.Null(snap.CurrentTarget);
        }
    }
}
