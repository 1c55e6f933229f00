/*
 * A mutable latitude-longitude pair in degrees, as used by GpsInfo's conversions.
 */
namespace Obtanix.Milero
{
	/// <summary>
	/// 緯度経度で表す位置
	/// </summary>
	public struct Location
	{
		public Location(double latitude, double longitude)
		{
			Latitude = latitude;
			Longitude = longitude;
		}

		public double Latitude { get; set; }
		public double Longitude { get; set; }
	}
}
