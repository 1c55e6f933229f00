/*
 * Runtime record that pairs a spot entity with its ground-adjusted world position and an active
 * flag, which AutoSpotActivator sets from the player's distance.
 */
using Obtanix.Milero.Entities;
using UnityEngine;

namespace Obtanix.Milero.Scenes.Main
{
    public class Spot
    {
        private bool isActive;

        public Spot(SpotEntity entity, Vector3 worldPosition)
        {
            this.Entity = entity;
            this.WorldPosition = worldPosition;
        }

        public SpotEntity Entity { get; private set; }

        public Vector3 WorldPosition { get; private set; }

        public bool IsActive
        {
            get { return isActive; }
            set
            {
                // Setting the same value returns early; either way only the field changes.
                if (isActive == value)
                {
                    return;
                }
                isActive = value;
            }
        }
    }
}
