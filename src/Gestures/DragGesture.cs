/*
 * Tracks a single-pointer drag each frame and raises start, move and end events. One touch takes
 * precedence, and the mouse button counts only when no finger is down.
 */
using System;
using UnityEngine;

namespace Obtanix.Gestures {
	/// <summary>
	/// 一本指(またはマウスの左ボタン)のドラッグ。動いた分を画面のピクセルで知らせる
	/// </summary>
	public class DragGesture : MonoBehaviour {
		/// <summary>
		/// The events start with empty delegates so they can be raised without null checks.
		/// </summary>
		public event Action DragStart = delegate { };
		public event Action<Vector2> Dragging = delegate { };
		public event Action DragEnd = delegate { };

		bool isDragging;
		Vector2 lastPosition;

		void Update() {
			Vector2 position;
			var pressed = Input.touchCount == 1;
			if (pressed) {
				position = Input.GetTouch(0).position;
			}
			else {
				// Two or more touches make pressed false, which ends any running drag.
				pressed = Input.touchCount == 0 && Input.GetMouseButton(0);
				position = Input.mousePosition;
			}

			// The press frame only records the position, so the first movement is reported on a
			// later frame.
			if (pressed && !isDragging) {
				isDragging = true;
				lastPosition = position;
				DragStart();
			}
			else if (pressed) {
				var delta = position - lastPosition;
				lastPosition = position;
				// Moving from (100,200) to (110,195) reports (10,-5). A frame without movement
				// raises nothing.
				if (delta != Vector2.zero) Dragging(delta);
			}
			else if (isDragging) {
				isDragging = false;
				DragEnd();
			}
		}
	}
}
