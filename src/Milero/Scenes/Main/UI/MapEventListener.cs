/*
 * Turns gestures on this object into map events: a drag raises TranslateBegin, Translating and
 * TranslateEnd, a pinch raises Scaling with its delta and center, and any pointer down raises
 * Tapped. Awake hooks up the gesture components, and each event is an accessor over a backing
 * delegate.
 */
using System;
using Obtanix.Gestures;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Obtanix.Milero.Scenes.Main.UI
{
	[RequireComponent(typeof(PinchGesture))]
	[RequireComponent(typeof(DragGesture))]
	public class MapEventListener : MonoBehaviour, IPointerDownHandler, IEventSystemHandler
	{
		/// <summary>
		/// Each backing delegate starts as a no-op, so it can be invoked without a null check, and
		/// the no-op stays in place after every added handler is removed.
		/// </summary>
		private UnityAction<Vector2> onTranslating = delegate
		{
		};

		private UnityAction<Vector2> onTranslateEnd = delegate
		{
		};

		private UnityAction onTranslateBegin = delegate
		{
		};

		private UnityAction<float, Vector2> onScaling = delegate
		{
		};

		private UnityAction onTapped = delegate
		{
		};

		/// <summary>
		/// DragEnd carries no delta, so the last Dragging delta is kept for TranslateEnd; a drag
		/// that ends with no Dragging step reports the previous drag's value, or zero.
		/// </summary>
		private Vector2 lastPositionDelta;

		public event UnityAction<Vector2> Translating
		{
			add
			{
				onTranslating = (UnityAction<Vector2>)Delegate.Combine(onTranslating, value);
			}
			remove
			{
				onTranslating = (UnityAction<Vector2>)Delegate.Remove(onTranslating, value);
			}
		}

		public event UnityAction<Vector2> TranslateEnd
		{
			add
			{
				onTranslateEnd = (UnityAction<Vector2>)Delegate.Combine(onTranslateEnd, value);
			}
			remove
			{
				onTranslateEnd = (UnityAction<Vector2>)Delegate.Remove(onTranslateEnd, value);
			}
		}

		public event UnityAction TranslateBegin
		{
			add
			{
				onTranslateBegin = (UnityAction)Delegate.Combine(onTranslateBegin, value);
			}
			remove
			{
				onTranslateBegin = (UnityAction)Delegate.Remove(onTranslateBegin, value);
			}
		}

		public event UnityAction<float, Vector2> Scaling
		{
			add
			{
				onScaling = (UnityAction<float, Vector2>)Delegate.Combine(onScaling, value);
			}
			remove
			{
				onScaling = (UnityAction<float, Vector2>)Delegate.Remove(onScaling, value);
			}
		}

		public event UnityAction Tapped
		{
			add
			{
				onTapped = (UnityAction)Delegate.Combine(onTapped, value);
			}
			remove
			{
				onTapped = (UnityAction)Delegate.Remove(onTapped, value);
			}
		}

		void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
		{
			// Fires on each pointer down, whether or not a drag or pinch follows.
			onTapped();
		}

		private void Awake()
		{
			DragGesture dragGesture = GetComponent<DragGesture>();
			dragGesture.Dragging += OnTranslating;
			dragGesture.DragEnd += OnTranslateEnd;
			dragGesture.DragStart += OnTranslateBegin;
			PinchGesture pinchGesture = GetComponent<PinchGesture>();
			pinchGesture.Pinched += OnScaling;
		}

		private void OnTranslating(Vector2 delta)
		{
			lastPositionDelta = delta;
			onTranslating(delta);
		}

		private void OnTranslateEnd()
		{
			onTranslateEnd(lastPositionDelta);
		}

		private void OnTranslateBegin()
		{
			onTranslateBegin();
		}

		private void OnScaling(float delta, Vector2 center)
		{
			onScaling(delta, center);
		}
	}
}
