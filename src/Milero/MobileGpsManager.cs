/*
 * Provides GPS through the device location service. Initialize runs a coroutine that starts the
 * service and waits for an accurate enough fix, while the properties read the service's latest
 * data on each access.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;

namespace Obtanix.Milero
{
	/// <summary>
	/// 端末の位置情報サービス(Input.location)を使うGPS
	/// </summary>
	public class MobileGpsManager : MonoBehaviour, IGpsManager
	{
		[SerializeField]
		float accuracyInMeters = 30f;
		[SerializeField]
		float updateDistanceInMeters = 1f;
		[SerializeField]
		float timeoutSeconds = 20f;

		public bool IsInitialized { get; private set; }

		public bool EnabledByUser
		{
			get { return Input.location.isEnabledByUser; }
		}

		public Location CurrentLocation
		{
			get
			{
				var data = Input.location.lastData;
				return new Location(data.latitude, data.longitude);
			}
		}

		public float HorizontalAccuracy
		{
			get { return Input.location.lastData.horizontalAccuracy; }
		}

		/// <summary>
		/// 位置情報サービスを起動し、精度がaccuracyInMeters以内の測位が来たら終わる
		/// </summary>
		public IObservable<Unit> Initialize()
		{
			return Observable.FromCoroutine<Unit>(observer => InitializeCore(observer));
		}

		IEnumerator InitializeCore(IObserver<Unit> observer)
		{
			if (!Input.location.isEnabledByUser)
			{
				observer.OnError(new GpsDisableException("位置情報サービスが無効です。"));
				yield break;
			}

			// The compass is switched on together with the location service.
			Input.compass.enabled = true;
			Input.location.Start(accuracyInMeters, updateDistanceInMeters);

			// Time.time is scaled game time, so a paused or slowed timeScale stretches the
			// timeout.
			var limit = Time.time + timeoutSeconds;
			// Keeps waiting while the service is starting, or while it runs without an accurate
			// fix. Any other status leaves the loop.
			while (Input.location.status == LocationServiceStatus.Initializing ||
				Input.location.status == LocationServiceStatus.Running && !IsAccurate)
			{
				if (Time.time > limit)
				{
					observer.OnError(new GpsTimeoutException("GPSの測位がタイムアウトしました。"));
					yield break;
				}
				yield return null;
			}

			// Reached either with a good fix or after the status left Initializing and Running.
			if (Input.location.status != LocationServiceStatus.Running)
			{
				observer.OnError(new GpsFailedException("GPSを起動できませんでした。"));
				yield break;
			}

			IsInitialized = true;
			observer.OnNext(Unit.Default);
			observer.OnCompleted();
		}

		bool IsAccurate
		{
			get
			{
				var data = Input.location.lastData;
				// A zero timestamp counts as no fix. With accuracyInMeters 30, a 25 m fix passes
				// and a 40 m fix does not.
				return data.timestamp > 0 && data.horizontalAccuracy <= accuracyInMeters;
			}
		}
	}
}
