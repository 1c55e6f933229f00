/*
 * Tracks the distance between two fingers each frame and reports its change since the previous
 * frame, together with the midpoint.
 */
using System;
using UnityEngine;

namespace Obtanix.Gestures {
	/// <summary>
	/// 二本指のピンチ。指の間が縮んだピクセル数(広げると負)と二本の中点を知らせる
	/// </summary>
	public class PinchGesture : MonoBehaviour {
		public event Action<float, Vector2> Pinched = delegate { };

		bool isPinching;
		float lastDistance;

		void Update() {
			if (Input.touchCount < 2) {
				isPinching = false;
				return;
			}

			var p0 = Input.GetTouch(0).position;
			var p1 = Input.GetTouch(1).position;
			var distance = Vector2.Distance(p0, p1);
			// The first two-finger frame only stores the distance. Going from 300 to 280 pixels
			// next frame reports 20.
			if (isPinching && distance != lastDistance) {
				Pinched(lastDistance - distance, (p0 + p1) / 2f);
			}
			isPinching = true;
			lastDistance = distance;
		}
	}
}
