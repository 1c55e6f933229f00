/*
 * Geometry helpers that convert RectTransform rects and sizes between coordinate spaces.
 */
using UnityEngine;

namespace Obtanix {
	public static class RectTransformExtensions {
		/// <summary>
		/// spaceのローカル座標でのRect
		/// </summary>
		public static Rect LocalRect(this RectTransform target, Transform space) {
			var rect = target.rect;
			var min = space.InverseTransformPoint(target.TransformPoint(rect.min));
			var max = space.InverseTransformPoint(target.TransformPoint(rect.max));
			// Min and Abs keep the width and height positive even when mirroring swaps the two
			// corners.
			return new Rect(Mathf.Min(min.x, max.x), Mathf.Min(min.y, max.y), Mathf.Abs(max.x - min.x), Mathf.Abs(max.y - min.y));
		}

		public static Vector2 GetSize(this RectTransform target) {
			return target.rect.size;
		}

		public static void SetSize(this RectTransform target, Vector2 size) {
			// For example, a rect 100 wide set to 150 adds 50 to sizeDelta, which gives the same
			// result whatever the anchors are.
			target.sizeDelta += size - target.rect.size;
		}

		/// <summary>
		/// 親の座標での左下の位置
		/// </summary>
		public static Vector2 GetBottomLeftPosition(this RectTransform target) {
			// The localPosition is the pivot, and rect.min is its offset from the pivot, scaled
			// here by localScale. Rotation is ignored.
			return (Vector2)target.localPosition + Vector2.Scale(target.rect.min, target.localScale);
		}
	}
}
