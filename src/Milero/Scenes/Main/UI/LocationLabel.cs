/*
 * Map label that follows a world position and joins the overlap layout as an ILocationObject;
 * Initialize sets its text and style from LocationLabelData, and showing or hiding it fades its
 * CanvasGroup.
 */
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Obtanix.Milero.Scenes.Main.UI
{
	[RequireComponent(typeof(CanvasGroup))]
	public class LocationLabel : UIBehaviour, ILocationObject
	{
		[SerializeField]
		private Text text;

		private CanvasGroup canvasGroup;

		private RectTransform _rectTransform;

		private LocationLabelData data;

		/// <summary>
		/// Starts true so that the Visible = false in Awake counts as a change and actually fades
		/// the label out.
		/// </summary>
		private bool _visible = true;

		private CompositeDisposable fadeObservation = new CompositeDisposable();

		bool ILocationObject.ShouldShowIfOverlapped => true;

		Rect ILocationObject.MapRect => RectTransform.LocalRect(RectTransform.parent);

		float ILocationObject.Priority => data.Priority;

		public RectTransform RectTransform
		{
			get
			{
				return _rectTransform ?? (_rectTransform = GetComponent<RectTransform>());
			}
		}

		public Text Text => text;

		public LocationLabelData Data => data;

		public bool Visible
		{
			get
			{
				return _visible;
			}
			set
			{
				if (_visible != value)
				{
					_visible = value;
					// Drops any fade still running, so only the new fade drives the CanvasGroup.
					fadeObservation.Clear();
					canvasGroup.SetActiveWithFade(value, 0.2f).Subscribe().AddTo(fadeObservation);
				}
			}
		}

		public Vector3 LocationUIPosition
		{
			get
			{
				return RectTransform.position;
			}
			set
			{
				RectTransform.position = value;
			}
		}

		public Vector3 LocationWorldPosition => data.WorldPosition;

		protected override void Awake()
		{
			base.Awake();
			canvasGroup = this.GetComponentRequired<CanvasGroup>();
			fadeObservation.AddTo(this);
			Visible = false;
		}

		/// <summary>
		/// Priority and LocationWorldPosition read data, so this must run before the layout uses
		/// the label.
		/// </summary>
		public void Initialize(LocationLabelData data)
		{
			this.data = data;
			text.fontSize = data.FontSize;
			text.color = data.FontColor;
			text.text = data.Text;
		}
	}
}
