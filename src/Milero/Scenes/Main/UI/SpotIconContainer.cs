/*
 * Owns the SpotIcon instances under this transform. Deploy replaces them wholesale: it destroys
 * every existing icon and clears the list. It then instantiates and initializes one icon per Spot,
 * and finally publishes itself through the Deployed subject so listeners can work with the fresh
 * icons.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Obtanix.Milero.Scenes.Main.UI
{
    public class SpotIconContainer : MonoBehaviour
    {
        [SerializeField]
        private SpotIcon spotIconPrefab;

        private readonly List<SpotIcon> spotIcons = new List<SpotIcon>();

        public IEnumerable<SpotIcon> SpotIcons
        {
            get
            {
                return this.spotIcons;
            }
        }

        public readonly Subject<SpotIconContainer> Deployed = new Subject<SpotIconContainer>();

        public void Deploy(IEnumerable<Spot> spots)
        {
            // Destroy is deferred until the end of the frame, but the list is cleared at once, so
            // SpotIcons holds only the current deploy's icons.
            this.DeleteSpotIcons();
            this.CreateSpotIcons(spots);
            // Raised only after all icons exist, so subscribers that enumerate SpotIcons see the
            // new set.
            this.Deployed.OnNext(this);
        }

        private void CreateSpotIcons(IEnumerable<Spot> spots)
        {
            foreach (var spot in spots)
            {
                var icon = Instantiate(this.spotIconPrefab);
                icon.transform.SetParent(this.transform, false);
                icon.Initialize(spot);
                this.spotIcons.Add(icon);
            }
        }

        private void DeleteSpotIcons()
        {
            foreach (var icon in this.spotIcons)
            {
                Destroy(icon.gameObject);
            }
            this.spotIcons.Clear();
        }
    }
}
