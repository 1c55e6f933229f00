/*
 * Turns drag gestures into camera rotation. While active, each drag delta is added to the current
 * Euler angles as a proposed rotation. While inactive, the delta's angle is added to the ignored
 * total.
 */
using Obtanix.Gestures;
using UnityEngine;

namespace Obtanix.Milero.Scenes.Main
{
	public class DragCameraRotator : AbstractCameraRotator
	{
		[SerializeField]
		private GestureManager gestureManager;
		[SerializeField]
		private float mouseSense = 0.3f;
		private bool isDragging;

		public override bool IsBusy
		{
			get
			{
				return this.isDragging;
			}
		}

		private void Awake()
		{
			var gesture = this.gestureManager.GetGesture<DragGesture>();
			gesture.Dragging += this.OnDragging;
			gesture.DragStart += this.OnDragStart;
			gesture.DragEnd += this.OnDragEnd;
		}

		/// <summary>
		/// Starting and ending a drag both call Clear, so each drag is counted on its own.
		/// </summary>
		private void OnDragStart()
		{
			this.isDragging = true;
			this.Clear();
		}

		private void OnDragEnd()
		{
			this.isDragging = false;
			this.Clear();
		}

		private void OnDragging( Vector2 delta )
		{
			var deltaRot = this.GetDragDeltaRotation( delta );

			if( this.IsActive )
			{
				// Vertical drag changes pitch, and horizontal drag changes yaw in the opposite
				// direction. For example, a delta of (10, 0) with sense 0.3 turns yaw by -3
				// degrees.
				var euler = this.transform.eulerAngles + new Vector3( delta.y * this.mouseSense , -delta.x * this.mouseSense );
				this.RequiredRotation = Quaternion.Euler( euler );
			}
			else
			{
				// Adds the angle the delta would turn, whichever way the drag goes.
				this.TotalIgnoredEulerAngleMagnitude += Quaternion.Angle( Quaternion.identity , deltaRot );
			}
		}

		private Quaternion GetDragDeltaRotation( Vector2 delta )
		{
			return Quaternion.Euler( delta.y * this.mouseSense , -delta.x * this.mouseSense , 0F );
		}
	}
}
