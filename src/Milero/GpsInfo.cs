/*
 * Equirectangular conversion. A degree of latitude is a fixed number of meters, and a degree of
 * longitude is that times the cosine of the origin latitude, so error grows with distance from the
 * origin.
 */
using System;
using UnityEngine;

namespace Obtanix.Milero
{
	/// <summary>
	/// 緯度経度とワールド座標の変換
	/// 原点(日本橋)から東へx、北へzメートル。yは0
	/// </summary>
	public static class GpsInfo
	{
		const double OriginLatitude = 35.6840;
		const double OriginLongitude = 139.7744;
		const double EarthRadius = 6378137.0;

		/// <summary>
		/// Radius times π/180, about 111,319.5 meters per degree.
		/// </summary>
		static readonly double MetersPerDegree = EarthRadius * Math.PI / 180.0;
		// 経度1度の長さは原点の緯度で決める
		static readonly double LongitudeScale = Math.Cos(OriginLatitude * Math.PI / 180.0);

		public static Vector3 GetWorldPosition(Location location)
		{
			return GetWorldPosition(location.Latitude, location.Longitude);
		}

		public static Vector3 GetWorldPosition(double latitude, double longitude)
		{
			// A point 0.001 degrees north of the origin gives z ≈ 111.3 m. A point 0.001 degrees
			// east gives x ≈ 111.3 m times LongitudeScale.
			var x = (longitude - OriginLongitude) * MetersPerDegree * LongitudeScale;
			var z = (latitude - OriginLatitude) * MetersPerDegree;
			return new Vector3((float)x, 0f, (float)z);
		}

		/// <summary>
		/// GetWorldPositionの逆。yは見ない
		/// </summary>
		public static Location GetLocation(Vector3 worldPosition)
		{
			// Uses the same scale constants as the forward conversion, so the two undo each other
			// apart from the float rounding of the world position.
			var latitude = OriginLatitude + worldPosition.z / MetersPerDegree;
			var longitude = OriginLongitude + worldPosition.x / (MetersPerDegree * LongitudeScale);
			return new Location(latitude, longitude);
		}
	}
}
