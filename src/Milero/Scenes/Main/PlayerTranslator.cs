/*
 * Moves the player object every fixed step. While tracing GPS, it eases the player from where it
 * stood at the last GPS change toward RoutingAgent's route position. That move is spread over
 * about as many fixed steps as passed between the previous two GPS changes. With tracing off, it
 * only drops the player onto the terrain under its current x and z.
 */
using UnityEngine;

namespace Obtanix.Milero.Scenes.Main
{
    public class PlayerTranslator : MonoBehaviour
    {
        private bool traceGpsPosition = true;

        private bool initialized;

        private float progress = 1f;
        private Vector3 lastGpsPosition;

        private Vector3? from;

        private float stepsSinceGpsChange;

        private float progressPerStep;

        public Vector3 Position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public bool TraceGpsPosition
        {
            get { return traceGpsPosition; }
            set { traceGpsPosition = value; }
        }

        /// <summary>
        /// Runs once. The first fixed step records the GPS position and snaps the player to the
        /// route position, so easing starts from the route rather than from the scene placement.
        /// </summary>
        private void InitIfNeeded()
        {
            if (initialized)
            {
                return;
            }

            if (traceGpsPosition)
            {
                lastGpsPosition = GPS.CurrentWorldPosition;
                Position = RoutingAgent.Instance.CurrentPosition;
            }

            initialized = true;
        }

        private void FixedUpdate()
        {
            UpdatePosition();
        }

        private void UpdatePosition()
        {
            InitIfNeeded();

            if (!initialized)
            {
                return;
            }

            if (traceGpsPosition)
            {
                // Filled only on the first tracing step; after that it changes only when the GPS
                // position changes.
                from = from ?? Position;

                var currentGpsPosition = GPS.CurrentWorldPosition;
                if (currentGpsPosition != lastGpsPosition)
                {
                    // The step comes from the count of fixed steps since the last change, so the
                    // next ease spans about as many steps; 50 steps gives progressPerStep = 0.02.
                    progressPerStep = 1f / stepsSinceGpsChange;
                    progress = 0f;
                    stepsSinceGpsChange = 0f;

                    from = Position;
                    lastGpsPosition = currentGpsPosition;
                }

                progress += progressPerStep;

                // The target is read every step, so the eased position follows the route position
                // even between GPS changes.
                var aimPosition = RoutingAgent.Instance.CurrentPosition;
                // Lerp clamps progress to 1, so once progress passes 1 the player stays on the target.
                Position = Vector3.Lerp(from.Value, aimPosition, progress);

                stepsSinceGpsChange += 1f;
            }
            else
            {
                // Keeps x and z and snaps y to the terrain height.
                Position = TerrainManager.Instance.GetPositionOnGround(Position);
            }
        }
    }
}
