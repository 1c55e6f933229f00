/*
 * Drives the camera from the device gyroscope and compass on mobile, or from the I, J, K and L
 * keys elsewhere, through an IRotationInfo chosen in Awake. While active, each frame's reading
 * becomes the proposed rotation. While inactive, the change since the last frame is chained into
 * totalIgnoredRotation, and that total's angle becomes the ignored total. Clear reads the source
 * again so the next delta starts from the present attitude, which requires Awake to have set
 * rotationInfo.
 */
using UnityEngine;

namespace Obtanix.Milero.Scenes.Main
{
	public class GyroCameraRotator : AbstractCameraRotator
	{
		private Quaternion? lastGyroRotation;
		private IRotationInfo rotationInfo;
		private Quaternion totalIgnoredRotation = Quaternion.identity;

		public override bool IsBusy { get { return false; } }

		private void Awake()
		{
			this.rotationInfo = Application.isMobilePlatform ? (IRotationInfo)new GyroRotationInfo( this.transform ) : new TestRotationInfo();
		}

		private void Update()
		{
			var rot = this.rotationInfo.Update();

			if( this.IsActive )
			{
				this.RequiredRotation = rot;
			}
			else
			{
				this.lastGyroRotation = this.lastGyroRotation ?? rot;
				var deltaGyroRotation = rot * Quaternion.Inverse( this.lastGyroRotation.Value );

				// Changes of 0.1 degree or less are left out of the total, but lastGyroRotation is
				// still updated below.
				if( Mathf.Abs( Quaternion.Angle( Quaternion.identity , deltaGyroRotation ) ) > 0.1F )
				{
					this.totalIgnoredRotation *= deltaGyroRotation;
					this.TotalIgnoredEulerAngleMagnitude = Quaternion.Angle( Quaternion.identity , this.totalIgnoredRotation );
				}

				this.lastGyroRotation = rot;
			}
		}

		public override void Clear()
		{
			base.Clear();
			this.lastGyroRotation = this.rotationInfo.Update();
			this.totalIgnoredRotation = Quaternion.identity;
		}

		protected override Quaternion GetLimitedRotation( Quaternion rot )
		{
			rot = base.GetLimitedRotation( rot );

			// After the base limit, any pitch below 270 degrees is set to 360, so only pitches
			// from 270 to 360 pass through.
			if( rot.eulerAngles.x < 270 )
			{
				var euler = rot.eulerAngles;
				euler.x = 360;
				rot.eulerAngles = euler;
			}

			return rot;
		}

		private interface IRotationInfo
		{
			Quaternion Update();
		}

		private class GyroRotationInfo : IRotationInfo
		{
			private Transform transform;

			public GyroRotationInfo( Transform transform )
			{
				this.transform = transform;

				Input.compass.enabled = true;
				Input.gyro.enabled = true;
			}

			public Quaternion Update()
			{
				var attitude = Input.gyro.attitude;
				// Reorders and negates the attitude axes, then rotates 90 degrees about x; only
				// the resulting pitch is kept.
				var rot = new Quaternion( -attitude.x , -attitude.z , -attitude.y , attitude.w ) * Quaternion.Euler( 90F , 0F , 0F );
				var euler = rot.eulerAngles;

				var currentRotation = Quaternion.AngleAxis( this.transform.eulerAngles.y , Vector3.up );
				var heading = Input.compass.trueHeading;
				var compassOffset = UserSettings.Instance.CompassOffsetAngle.Get();
				var destRotation = Quaternion.AngleAxis( heading + compassOffset , Vector3.up );

				// Yaw eases from the camera's current yaw toward the compass heading plus the user
				// offset. For example, at 60 fps each frame moves about 3% of the remaining gap.
				// Roll is set to zero.
				var y = Quaternion.Slerp( currentRotation , destRotation , 2F * Time.deltaTime ).eulerAngles.y;
				return Quaternion.Euler( euler.x , y , 0F );
			}
		}

		private class TestRotationInfo : IRotationInfo
		{
			private Quaternion rotation = Quaternion.identity;

			public Quaternion Update()
			{
				var dir = Vector3.zero;
				if( Input.GetKey( KeyCode.I ) )
				{
					dir += Vector3.left;
				}
				if( Input.GetKey( KeyCode.K ) )
				{
					dir += Vector3.right;
				}
				if( Input.GetKey( KeyCode.L ) )
				{
					dir += Vector3.up;
				}
				if( Input.GetKey( KeyCode.J ) )
				{
					dir += Vector3.down;
				}

				this.Rotate( dir );

				return rotation;
			}

			private void Rotate( Vector3 dir )
			{
				var degreePerSec = 30F;
				var eulerAngle = new Vector3( dir.x * degreePerSec * Time.deltaTime , dir.y * degreePerSec * Time.deltaTime );
				// Yaw turns about world up expressed in the rotation's own frame, at 30 degrees
				// per second, and roll is then dropped.
				var localUp = Quaternion.Inverse( this.rotation ) * Vector3.up;

				var yaw = Quaternion.AngleAxis( eulerAngle.y , localUp );
				var pitch = Quaternion.AngleAxis( eulerAngle.x , Vector3.right );

				var rot = this.rotation * pitch * yaw;
				var euler = rot.eulerAngles;
				rot = Quaternion.Euler( euler.x , euler.y , 0F );
				this.rotation = rot;
			}
		}
	}
}
