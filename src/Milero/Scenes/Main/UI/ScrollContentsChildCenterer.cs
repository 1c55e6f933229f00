/*
 * Eases a horizontal scroll content so that the child nearest its local x = 0 drifts toward the
 * centre. Every child is moved by the same horizontal offset, so their spacing is kept. It is not
 * a MonoBehaviour, so the owner must call Update each frame; when Enabled is false, Update does
 * nothing.
 */
using System.Linq;
using UnityEngine;

namespace Obtanix.Milero.Scenes.Main.UI
{
    public class ScrollContentsChildCenterer
    {
        private readonly RectTransform rectTransform;

        public ScrollContentsChildCenterer(RectTransform rectTransform)
        {
            this.rectTransform = rectTransform;
        }

        private bool enabled = true;

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        public void Update()
        {
            if (!Enabled)
            {
                return;
            }

            // Picks the child with the smallest absolute local x; First throws if the content has
            // no RectTransform children.
            var nearestChild = rectTransform
                .OfType<RectTransform>()
                .Select(x => new { rt = x, xPos = x.localPosition.x })
                .OrderBy(x => Mathf.Abs(x.xPos))
                .First()
                .rt;

            // Moves 5% of the way from the child's world position toward the world origin, keeping
            // only x. Example: a child at world x = 100 gives a difference of -5 this call, then
            // about -4.75 the next.
            var difference = Vector3.Lerp(nearestChild.position, Vector3.zero, 0.05f) - nearestChild.position;
            difference = new Vector3(difference.x, 0f);

            foreach (RectTransform child in rectTransform)
            {
                child.transform.position += difference;
            }
        }
    }
}
