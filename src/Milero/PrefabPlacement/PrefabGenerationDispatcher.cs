/*
 * Creates the scene objects of placement entries by passing each entry's description to the map's
 * Load, sequenced by the base class.
 */
using System;
using UniRx;
using UnityEngine;

namespace Obtanix.Milero.PrefabPlacement {
	public class PrefabGenerationDispatcher : MutableIntervalDispatcherBase {
		private readonly PlacementObjectMap map;

		public PrefabGenerationDispatcher(PlacementObjectMap map) {
			this.map = map;
		}

		protected override IObservable<Unit> OnHandle(IPlacementObjectEntryInfo info) {
			return map.Load(info.Description);
		}
	}
}
