/*
 * Decouples a ScrollRect from the real content. Start creates an empty, zero-sized RectTransform
 * beside this object and hands it to the ScrollRect as its content, so the ScrollRect drags that
 * proxy instead. Each scroll callback measures how far the proxy moved since the previous callback
 * and applies only the horizontal part to every direct child of this object. It then forwards the
 * delta to a ScrollContentsLooper. Update copies the serialized loop flag and size onto the looper
 * every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Obtanix.Milero.Scenes.Main.UI
{
    public class LoopScrollContents : MonoBehaviour
    {
        [SerializeField]
        private ScrollRect scroll;

        [SerializeField]
        private bool loop;

        [SerializeField]
        private float size = 700;

        private RectTransform rectTransform;

        private RectTransform scrollTarget;

        private ScrollContentsLooper looper;

        /// <summary>
        /// Null until the first scroll callback; after that it holds the proxy position seen at the
        /// previous callback.
        /// </summary>
        private Vector3? prevTargetPos;

        // Use this for initialization
        private void Start()
        {
            var scrollTargetObject = new GameObject("ScrollTarget");
            // The proxy is parented to this object's parent rather than to this object, so
            // shifting the children never moves the proxy.
            scrollTargetObject.transform.SetParent(this.transform.parent, false);
            this.rectTransform = this.transform as RectTransform;
            this.scrollTarget = scrollTargetObject.AddComponent<RectTransform>();
            this.scrollTarget.sizeDelta = Vector2.zero;
            this.scrollTarget.position = this.transform.position;
            // From here on the ScrollRect moves only the empty proxy; UpdateScroll carries that
            // motion over to the visible children.
            this.scroll.content = this.scrollTarget;
            this.scroll.onValueChanged.AddListener(this.OnScroll);

            this.looper = new ScrollContentsLooper(this.rectTransform);
        }

        private void Update()
        {
            this.looper.Enabled = this.loop;
            this.looper.Size = this.size;
        }

        private void OnScroll(Vector2 delta)
        {
            // The listener stays registered while the component is disabled, so this check keeps
            // scrolling from moving the children or the looper.
            if (this.enabled == false)
            {
                return;
            }

            this.UpdateScroll(delta);
            this.looper.OnScroll(delta);
        }

        private void UpdateScroll(Vector2 delta)
        {
            // On the first call the stored position equals the current one, so the first move is
            // zero.
            prevTargetPos = prevTargetPos ?? this.scrollTarget.position;

            var move = this.scrollTarget.position - prevTargetPos.Value;
            // Vertical and depth movement are dropped; e.g. a proxy move of (-30, 12, 0) shifts
            // each child by (-30, 0, 0).
            move = new Vector3(move.x, 0.0f);

            // Enumerating a Transform visits only direct children, so grandchildren move along
            // with their parents.
            foreach (RectTransform child in this.rectTransform)
            {
                child.transform.position += move;
            }

            prevTargetPos = this.scrollTarget.position;
        }
    }
}
