/*
 * An immutable segment between two points, with projection of a point onto it.
 */
using UnityEngine;

namespace Obtanix {
	/// <summary>
	/// 3次元の線分
	/// </summary>
	public struct Line3 {
		public Line3(Vector3 start, Vector3 end) {
			Start = start;
			End = end;
		}

		public Vector3 Start { get; private set; }

		public Vector3 End { get; private set; }

		/// <summary>
		/// 線分上でpointに一番近い点
		/// </summary>
		public Vector3 GetClosestPoint(Vector3 point) {
			var direction = End - Start;
			var lengthSqr = direction.sqrMagnitude;
			// A zero-length segment would divide by zero below, so its start is returned.
			if (lengthSqr == 0f) return Start;
			// t is the projection as a fraction of the segment, clamped to [0,1]. For
			// (0,0,0)-(10,0,0) and the point (15,3,0), t is 1.5, which clamps to 1 and gives End.
			var t = Mathf.Clamp01(Vector3.Dot(point - Start, direction) / lengthSqr);
			return Start + direction * t;
		}
	}
}
