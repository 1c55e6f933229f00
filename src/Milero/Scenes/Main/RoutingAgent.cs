/*
 * Every frame, projects the current GPS world position onto the attached route and then onto the
 * terrain, and exposes both points along with the route. PlayerTranslator and AutoSpotActivator
 * read them. While no route is attached, the last values are kept.
 */
using Obtanix.Milero.AssetBundleScripts.Routing;
using UnityEngine;

namespace Obtanix.Milero.Scenes.Main
{
    public class RoutingAgent : SingletonBehaviour<RoutingAgent>
    {
        [SerializeField]
        private Route route;

        public Route Route
        {
            get { return route; }
        }

        public Vector3 CurrentPosition { get; private set; }

        public Vector3 CurrentClosestGpsPosition { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            // Computed once at startup, so a route assigned in the inspector yields positions
            // before the first Update.
            Update();
        }

        public void AttachRoute(Route route)
        {
            if (this.route != null)
            {
                Destroy(this.route.gameObject);
            }

            route.transform.SetParent(transform, false);
            this.route = route;

            // Recomputed at once so readers get positions on the new route without waiting a
            // frame.
            Update();
        }

        private void Update()
        {
            if (route == null)
            {
                return;
            }

            // get current position
            CurrentClosestGpsPosition = Route.GetClosestPoint(GPS.CurrentWorldPosition);

            // adjust to ground
            CurrentPosition = TerrainManager.Instance.GetPositionOnGround(CurrentClosestGpsPosition);
        }
    }
}
