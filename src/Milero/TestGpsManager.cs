/*
 * Simulated GPS that starts at the serialized latitude and longitude and changes only through
 * Move. Move converts the location to world space, adds the offset and converts back. It always
 * reports being enabled, and its accuracy is the serialized value.
 */
using System;
using UniRx;
using UnityEngine;

namespace Obtanix.Milero
{
	/// <summary>
	/// 端末のGPSを使わず、決めた位置から始めてMoveで動かすGPS
	/// </summary>
	public class TestGpsManager : MonoBehaviour, IGpsManager
	{
		[SerializeField]
		double latitude = 35.6840;
		[SerializeField]
		double longitude = 139.7744;
		[SerializeField]
		float horizontalAccuracy = 5f;

		/// <summary>
		/// This stays unset until Initialize runs for the first time.
		/// </summary>
		Location currentLocation;

		public bool IsInitialized { get; private set; }

		public bool EnabledByUser
		{
			get { return true; }
		}

		public Location CurrentLocation
		{
			get { return currentLocation; }
		}

		public float HorizontalAccuracy
		{
			get { return horizontalAccuracy; }
		}

		/// <summary>
		/// 初めての時だけ開始位置に置く。何度呼んでも動かした位置は戻らない
		/// </summary>
		public IObservable<Unit> Initialize()
		{
			if (!IsInitialized)
			{
				currentLocation = new Location(latitude, longitude);
				IsInitialized = true;
			}
			// Initialization finishes at once and emits a single Unit.
			return Observable.ReturnUnit();
		}

		/// <summary>
		/// ワールド座標で動かす
		/// </summary>
		public void Move(Vector3 worldDelta)
		{
			currentLocation = GpsInfo.GetLocation(GpsInfo.GetWorldPosition(currentLocation) + worldDelta);
		}
	}
}
