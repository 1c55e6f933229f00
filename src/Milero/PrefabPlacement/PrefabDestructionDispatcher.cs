/*
 * Removes the scene objects of placement entries by passing each entry's description to the map's
 * Destroy, paced by the base class.
 */
using System;
using UniRx;
using UnityEngine;

namespace Obtanix.Milero.PrefabPlacement
{
	public class PrefabDestructionDispatcher : MutableIntervalDispatcherBase
	{
		private readonly PlacementObjectMap map;

		public PrefabDestructionDispatcher(PlacementObjectMap map)
		{
			this.map = map;
		}

		protected override IObservable<Unit> OnHandle(IPlacementObjectEntryInfo info)
		{
			return map.Destroy(info.Description);
		}
	}
}
