/*
 * An exception for a failed GPS initialization, keeping the original failure as its inner
 * exception.
 */
using System;

namespace Obtanix.Milero
{
	/// <summary>
	/// GPSの初期化に失敗した場合の例外です
	/// </summary>
	public class GpsInitializationException : Exception
	{
		public GpsInitializationException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
