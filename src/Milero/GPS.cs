/*
 * A static access point for location data. Every static member forwards to the Manager of the
 * single internal GPS instance, so swapping Manager changes the source for all callers at once.
 * EmptyGpsManager is installed at start and whenever null is assigned. The exception classes give
 * callers distinct GPS failure types under a common GpsException base.
 */
using System;
using UnityEngine;
using UniRx;

namespace Obtanix.Milero
{
    public class GPS : InternalSingletonBehaviour<GPS>
    {
        IGpsManager manager = new EmptyGpsManager();
        public IGpsManager Manager
        {
            get
            {
                return manager;
            }
            set
            {
                // Null is replaced by an empty manager so the static properties never dereference
                // null.
                if (value == null) value = new EmptyGpsManager();
                manager = value;
            }
        }
        public static bool IsInitialized
        {
            get
            {
                return InternalInstance.Manager.IsInitialized;
            }
        }
        public static bool GpsEnabledByUser
        {
            get
            {
                return InternalInstance.Manager.EnabledByUser;
            }
        }
        public static Location CurrentLocation
        {
            get
            {
                return InternalInstance.Manager.CurrentLocation;
            }
        }
        public static float HorizontalAccuracy
        {
            get
            {
                return InternalInstance.Manager.HorizontalAccuracy;
            }
        }
        public static Vector3 CurrentWorldPosition
        {
            get
            {
                // Converts the current location through GpsInfo, so the result follows whichever
                // manager is installed.
                return GpsInfo.GetWorldPosition(CurrentLocation);
            }
        }

        public static IObservable<Unit> Initialize()
        {
            return InternalInstance.Manager.Initialize();
        }
    }

    public class EmptyGpsManager : IGpsManager
    {
        /// <summary>
        /// Reports no location data: not initialized, disabled by the user, the default Location
        /// and zero accuracy.
        /// </summary>
        public bool IsInitialized
        {
            get { return false; }
        }

        public bool EnabledByUser
        {
            get { return false; }
        }

        public Location CurrentLocation
        {
            get { return default(Location); }
        }

        public float HorizontalAccuracy
        {
            get { return 0.0f; }
        }

        public IObservable<Unit> Initialize()
        {
            // A new Subject that nothing else references, so subscribers never receive a value or
            // completion.
            return new Subject<Unit>();
        }
    }

    public class GpsException : Exception
    {
        public GpsException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// GPSが利用不可の場合の例外です
    /// </summary>
    public class GpsDisableException : GpsException
    {
        public GpsDisableException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// GPSの精度がタイムアウトに至った場合の例外です
    /// </summary>
    public class GpsTimeoutException : GpsException
    {
        public GpsTimeoutException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// GPSの取得に失敗した場合の例外です
    /// </summary>
    public class GpsFailedException : GpsException
    {
        public GpsFailedException(string message) : base(message)
        {
        }
    }
}
