/*
 * Base for camera rotation sources. While active, a subclass proposes a target in
 * RequiredRotation. While inactive, it adds up in TotalIgnoredEulerAngleMagnitude how far its
 * input would have turned the camera. Setting IsActive either way calls Clear, which resets both
 * values.
 */
using UnityEngine;

namespace Obtanix.Milero.Scenes.Main
{
	[RequireComponent( typeof( Camera ) )]
	public abstract class AbstractCameraRotator : MonoBehaviour , ICameraRotator
	{
		[SerializeField]
		private float priority;
		private float totalIgnoredEulerAngleMagnitude;
		private Quaternion? requiredRotation;
		private bool isActive;

		public float Priority { get { return priority; } }

		public abstract bool IsBusy { get; }

		public bool IsActive
		{
			get { return isActive; }
			set
			{
				this.isActive = value;
				this.Clear();
			}
		}

		public float TotalIgnoredEulerAngleMagnitude
		{
			get { return this.totalIgnoredEulerAngleMagnitude; }
			protected set { this.totalIgnoredEulerAngleMagnitude = value; }
		}

		public Quaternion? RequiredRotation
		{
			get { return requiredRotation; }
			protected set
			{
				// Every proposed rotation passes through GetLimitedRotation, and subclasses can
				// narrow it further.
				this.requiredRotation = this.GetLimitedRotation( value.Value );
			}
		}

		public virtual void Clear()
		{
			this.totalIgnoredEulerAngleMagnitude = 0;
			this.requiredRotation = null;
		}

		protected virtual Quaternion GetLimitedRotation( Quaternion rot )
		{
			// If the roll differs from the camera's by between 90 and 270 degrees, pitch snaps to
			// 90 or 270, whichever is nearer the current pitch. For example, a current x of 80 is
			// 10 from 90 and 190 from 270, so it snaps to 90.
			float magnitude = Mathf.Abs( this.transform.eulerAngles.z - rot.eulerAngles.z );
			if( magnitude > 90F && magnitude < 270F )
			{
				float x = this.transform.eulerAngles.x;
				var limited = rot.eulerAngles;
				limited.x = Mathf.Abs( 90F - x ) < Mathf.Abs( 270F - x ) ? 90F : 270F;
				rot.eulerAngles = limited;
			}

			return rot;
		}
	}
}
