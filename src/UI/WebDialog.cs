/*
 * Shows a URL in a web view laid over a RectTransform placeholder and reports when it is closed.
 * Open turns the placeholder's distance to each edge of the enclosing canvas into margins for the
 * web view. On Windows platforms the view is added but never initialised; instead the placeholder
 * itself is resized and moved by those margins. Close runs from the close button or from a direct
 * call. It destroys the view and the whole dialog object, then signals Closed.
 */
using System;
using System.Linq;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Obtanix.UI {
	[RequireComponent(typeof(RectTransform))]
	public class WebDialog : MonoBehaviour {
		[SerializeField] private Button closeButton;
		[SerializeField] private RectTransform webViewContainer;

		private WebViewObject webView;

		private readonly ISubject<Unit> closed = new Subject<Unit>();

		public IObservable<Unit> Closed {
			get { return closed.AsObservable(); }
		}

		private bool IsSupported {
			get {
				switch (Application.platform) {
					case RuntimePlatform.WindowsPlayer:
					case RuntimePlatform.WindowsWebPlayer:
					case RuntimePlatform.WindowsEditor:
						return false;
					default:
						return true;
				}
			}
		}

		//--------------------
		//
		//  Unity msg
		//
		//--------------------
		private void Awake() {
			closeButton.onClick.AddListener(() => {
				Close();
			});
		}

		//--------------------
		//
		//  public
		//
		//--------------------
		public void Open(string url) {
			// Only the first Open per dialog does anything; later calls return because the view
			// already exists.
			if (webView != null) return;

			var margins = GetWebViewMargins();

			webView = gameObject.AddComponent<WebViewObject>();
			if (!IsSupported) {
				var left = (margins[2] - margins[0]) / 2;
				var top = (margins[1] - margins[3]) / 2;

				webViewContainer.sizeDelta = new Vector2(-(margins[0] + margins[2]), -(margins[1] + margins[3]));
				webViewContainer.transform.localPosition = new Vector2(left, -top);
				return;
			}

			webView.Init(null, false, "Mozilla/5.0 (iPhone; CPU iPhone OS 7_1_2 like Mac OS X) AppleWebKit/537.51.2 (KHTML, like Gecko) Version/7.0 Mobile/11D257 Safari/9537.53");
			webView.LoadURL(url);
			webView.SetMargins(margins[0], margins[1], margins[2], margins[3]);
			webView.SetVisibility(true);
		}

		private int[] GetWebViewMargins() {
			var canvas = GetComponentInParent<Canvas>();
			var canvasRect = canvas.transform as RectTransform;
			var canvasSize = canvasRect.GetSize();
			var canvasOrigin = canvasRect.GetBottomLeftPosition();
			var canvasEnd = canvasOrigin + canvasSize;

			var size = webViewContainer.GetSize();
			var origin = webViewContainer.GetBottomLeftPosition();
			size = canvasRect.InverseTransformVector(webViewContainer.TransformVector(size));
			origin = canvasRect.InverseTransformPoint(webViewContainer.parent.TransformPoint(origin));
			var end = origin + size;

			// Canvas units are scaled to screen pixels. For example, an 800-wide canvas on a
			// 1600-pixel screen gives ratio 2, so a 10-unit gap becomes 20. Fractions are
			// truncated by the int cast, and on Windows the ratio stays 1.
			var ratio = IsSupported ? (Screen.width / canvasSize.x) : 1;

			// Margins are ordered left, top, right, bottom, the argument order SetMargins is
			// called with.
			return new[] {
				origin.x - canvasOrigin.x,
				canvasEnd.y - end.y,
				canvasEnd.x - end.x,
				origin.y - canvasOrigin.y,
			}.Select(x => (int)(x * ratio)).ToArray();
		}

		public void Close() {
			// すでにwebViewが破棄されているならなにもしない
			if (webView == null) return;

			Destroy(webView);
			webView = null;
			Destroy(gameObject);

			// Because webView was cleared above, a repeated Close returns early, so Closed emits
			// and completes at most once per dialog.
			closed.OnNext(Unit.Default);
			closed.OnCompleted();
		}
	}
}
