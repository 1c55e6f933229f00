using UnityEngine;

namespace Obtanix.Milero.Scenes.Main
{
    /// <summary>
    /// Measures from the GPS position to the closest point on the route. The 3D area reaches the
    /// user's 3D view distance, and the 2D area the 2D view distance beyond it.
    /// </summary>
    public class DefaultGpsLocationDistanceSelector : IGpsLocationDistanceSelector
    {
        public float In2DAreaDistance
        {
            get { return UserSettings.Instance.View3DDistance.Get(); }
        }

        public float OutOfAreaDistance
        {
            get { return In2DAreaDistance + UserSettings.Instance.View2DDistance.Get(); }
        }

        public float CurrentDistance
        {
            get { return Vector3.Distance(GPS.CurrentWorldPosition, RoutingAgent.Instance.CurrentClosestGpsPosition); }
        }
    }
}
