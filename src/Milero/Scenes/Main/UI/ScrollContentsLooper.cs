/*
 * Makes a horizontal row of children loop endlessly by changing sibling order whenever the first
 * or last child leaves the content's rectangle. The owner calls OnScroll on each scroll, and it
 * does nothing while Enabled is false. Size is the assumed width of one child, 700 by default.
 */
using UnityEngine;

namespace Obtanix.Milero.Scenes.Main.UI
{
    public class ScrollContentsLooper
    {
        private readonly RectTransform rectTransform;

        public ScrollContentsLooper(RectTransform rectTransform)
        {
            this.rectTransform = rectTransform;
        }

        private bool enabled = true;
        private float size = 700f;

        public float Size
        {
            get { return size; }
            set { size = value; }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        public void OnScroll(Vector2 delta)
        {
            if (!Enabled)
            {
                return;
            }

            var firstChild = rectTransform.GetChild(0);
            var lastChild = rectTransform.GetChild(rectTransform.childCount - 1);

            Vector3 firstChildPos = firstChild.localPosition;

            // Example with a content width of 1000 and a Size of 700: a first child at x = -900
            // gives -550 < -500 and moves to the end; a last child at 900 gives 550 > 500 and
            // moves to the front. At most one child moves per call, and the first check wins.
            if ((firstChildPos.x + (Size / 2)) < -rectTransform.rect.width / 2)
            {
                firstChild.SetAsLastSibling();
            }
            else if ((lastChild.localPosition.x - (Size / 2)) > rectTransform.rect.width / 2)
            {
                lastChild.SetAsFirstSibling();
            }
        }
    }
}
