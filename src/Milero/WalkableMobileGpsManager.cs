/*
 * Wraps the device GPS and advances the reported position between fixes. Each frame it updates the
 * walking sensor. When the location timestamp changes, it snaps back to the real fix. Otherwise it
 * moves along the compass heading plus the user offset, at the sensor's walking speed.
 * Initialization state and accuracy come directly from MobileGpsManager.
 */
using System;
using UniRx;
using UnityEngine;

namespace Obtanix.Milero
{
	/// <summary>
	/// 端末のGPSの位置を、次の測位までコンパスの向きへ歩く速さで進めるGPS
	/// </summary>
	[RequireComponent(typeof(MobileGpsManager))]
	public class WalkableMobileGpsManager : SingletonBehaviour<WalkableMobileGpsManager>, IGpsManager
	{
		readonly WalkingSensor sensor = new WalkingSensor();
		MobileGpsManager mobileGpsManager;
		Location currentLocation;
		/// <summary>
		/// Timestamp of the last fix that was applied. Each frame compares it with the current one
		/// to detect a new fix.
		/// </summary>
		double lastTimestamp;

		public bool IsInitialized
		{
			get { return mobileGpsManager.IsInitialized; }
		}

		public bool EnabledByUser
		{
			get { return mobileGpsManager.EnabledByUser; }
		}

		/// <summary>
		/// 端末が測位した位置
		/// </summary>
		public Location RealLocation
		{
			get { return mobileGpsManager.CurrentLocation; }
		}

		public Location CurrentLocation
		{
			get { return currentLocation; }
		}

		public float HorizontalAccuracy
		{
			get { return mobileGpsManager.HorizontalAccuracy; }
		}

		protected override void Awake()
		{
			base.Awake();
			mobileGpsManager = GetComponent<MobileGpsManager>();
		}

		public IObservable<Unit> Initialize()
		{
			return mobileGpsManager.Initialize().Do(_ => currentLocation = RealLocation);
		}

		void Update()
		{
			sensor.Update();
			if (!IsInitialized) return;

			// 新しい測位が来たらその位置に戻す
			var timestamp = Input.location.lastData.timestamp;
			if (timestamp != lastTimestamp)
			{
				lastTimestamp = timestamp;
				currentLocation = RealLocation;
				return;
			}

			var heading = Input.compass.trueHeading + UserSettings.Instance.CompassOffsetAngle.Get();
			// Forward is rotated about the up axis by the heading. For example, at 1.4 m/s and a
			// 0.02 s frame, the position moves 0.028 world units.
			var delta = Quaternion.AngleAxis(heading, Vector3.up) * Vector3.forward * sensor.CurrentWalkingMetersPerSecond * Time.deltaTime;
			currentLocation = GpsInfo.GetLocation(GpsInfo.GetWorldPosition(currentLocation) + delta);
		}
	}
}
