/*
 * A clickable label for one Spot that also acts as an ILocationObject. Initialize shows the
 * entity's Name1 centred when Name2 is empty; otherwise Name1 goes on the right and Name2 on the
 * left. Visibility goes through the Visible property. It raises BeforeVisibleChange and lets a
 * handler claim the change, as SpotIconFadeAnimator does to fade instead. It toggles the
 * GameObject only if no handler claimed it, then records the state and raises VisibleChanged.
 * LocationUIPosition moves the whole icon so that the position marker image, not the icon's pivot,
 * lands on a given point.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Obtanix.Milero.Scenes.Main.UI
{
    [RequireComponent(typeof(Button))]
    public class SpotIcon : MonoBehaviour, ILocationObject
    {
        [SerializeField]
        private Text centerText;

        [SerializeField]
        private Text rightText;

        [SerializeField]
        private Text leftText;

        [SerializeField]
        private Image spotPositionIcon;

        [SerializeField]
        private Image bg;

        private Spot spot;

        private RectTransform _rectTransform;

        /// <summary>
        /// Starts true so that the Visible = false assignment in Awake passes the equality check
        /// and actually hides the object.
        /// </summary>
        private bool visible = true;

        // Events

        public event UnityAction<SpotIcon> Clicked = delegate { };

        /// <summary>
        /// Setting Handled to true in a handler stops the setter from calling SetActive, leaving
        /// the handler to show or hide the icon itself.
        /// </summary>
        public event UnityAction<HandlableEventArgs> BeforeVisibleChange = delegate { };

        /// <summary>
        /// Raised after the stored flag changes, whether or not a handler claimed the change.
        /// </summary>
        public event UnityAction<SpotIcon> VisibleChanged = delegate { };

        float ILocationObject.Priority
        {
            get
            {
                // Adds 10 to the entity's priority; e.g. an entity priority of 3 gives 13.
                return this.SpotData.Priority + 10;
            }
        }

        Rect ILocationObject.MapRect
        {
            get
            {
                // The rect is measured relative to the icon's parent transform.
                return this.RectTransform.LocalRect(this.RectTransform.parent);
            }
        }

        bool ILocationObject.ShouldShowIfOverlapped
        {
            get
            {
                // Always false for spot icons.
                return false;
            }
        }

        // プロパティ

        public Obtanix.Milero.Entities.SpotEntity SpotData
        {
            get
            {
                return this.spot.Entity;
            }
        }

        public Spot Spot
        {
            get
            {
                return this.spot;
            }
        }

        public Vector3 LocationUIPosition
        {
            get
            {
                return this.spotPositionIcon.transform.position;
            }
            set
            {
                // Keeps the marker's current offset from the root. E.g. with the marker at (5,2,0)
                // and the root at (3,0,0), the offset is (2,2,0). Setting (10,10,0) then moves the
                // root to (8,8,0), which places the marker on (10,10,0).
                var offset = this.spotPositionIcon.transform.position - this.transform.position;
                this.transform.position = value - offset;
            }
        }

        public Image SpotPositionIcon
        {
            get
            {
                return this.spotPositionIcon;
            }
        }

        public bool BgVisible
        {
            get
            {
                return this.bg.gameObject.activeSelf;
            }
            set
            {
                this.bg.gameObject.SetActive(value);
            }
        }

        public bool SpotPositionIconVisible
        {
            get
            {
                return this.spotPositionIcon.gameObject.activeSelf;
            }
            set
            {
                this.spotPositionIcon.gameObject.SetActive(value);
            }
        }

        public bool Visible
        {
            get
            {
                return this.visible;
            }
            set
            {
                // Assigning the current value again raises no events.
                if (this.Visible == value)
                {
                    return;
                }

                var e = new HandlableEventArgs();
                this.BeforeVisibleChange.Invoke(e);

                // When a handler claimed the change, the GameObject's active state is left alone,
                // but the flag and VisibleChanged still update.
                if (e.Handled == false)
                {
                    gameObject.SetActive(value);
                }
                this.visible = value;
                this.VisibleChanged.Invoke(this);
            }
        }

        public RectTransform RectTransform
        {
            get
            {
                // The component is looked up once and then cached.
                return this._rectTransform ?? (this._rectTransform = this.GetComponentRequired<RectTransform>());
            }
        }

        public Vector3 LocationWorldPosition
        {
            get
            {
                return this.Spot.WorldPosition;
            }
        }

        private void Awake()
        {
            this.GetComponent<Button>().onClick.AddListener(() =>
            {
                this.Clicked.Invoke(this);
            });
            // Because the field starts true, this hides the icon at startup and raises both
            // events.
            this.Visible = false;
        }

        public void Initialize(Spot spot)
        {
            this.spot = spot;

            var data = spot.Entity;

            // A two-part name is split across the left and right labels; a single name uses only
            // the centre label.
            if (string.IsNullOrEmpty(data.Name2))
            {
                this.centerText.text = data.Name1;
                this.centerText.gameObject.SetActive(true);
                this.rightText.gameObject.SetActive(false);
                this.leftText.gameObject.SetActive(false);
            }
            else
            {
                this.rightText.text = data.Name1;
                this.leftText.text = data.Name2;
                this.centerText.gameObject.SetActive(false);
                this.rightText.gameObject.SetActive(true);
                this.leftText.gameObject.SetActive(true);
            }
        }
    }
}
