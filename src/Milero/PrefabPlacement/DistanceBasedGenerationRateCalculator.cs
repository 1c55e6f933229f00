/*
 * Scores how well the generated placement objects fit the current radius around a position, as the
 * mean of two rates. coverageRate is the share of all map entries that are both generated and
 * within the radius. clusterRate shrinks as the generated objects outside the radius spread over a
 * wider area.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Obtanix.Milero.PrefabPlacement
{
	public class DistanceBasedGenerationRateCalculator : IGenerationRateCalculator
	{
		private readonly PlacementObjectMap map;

		private readonly Func<Vector3> positionSelector;

		public DistanceBasedGenerationRateCalculator(PlacementObjectMap map, Func<Vector3> positionSelector)
		{
			this.map = map;
			this.positionSelector = positionSelector;
		}

		public float Calculate(float generateInMerters)
		{
			return CalculateOptimized(generateInMerters);
		}

		public float CalculateOptimized(float generateInMerters)
		{
			bool anyInRange = false;
			bool anyOutOfRange = false;
			float inRangeCount = 0f;
			Vector2 boundsMax = new Vector2(float.MinValue, float.MinValue);
			Vector2 boundsMin = new Vector2(float.MaxValue, float.MaxValue);
			Vector3 center = positionSelector();
			// Only generated entries are scanned, but ungenerated ones still count in the coverage
			// denominator.
			IPlacementObjectEntryInfo[] generatedEntries = (from x in map.AllEntryInfo
				where x.IsGenerated
				select x).ToArray();
			foreach (IPlacementObjectEntryInfo entry in generatedEntries)
			{
				Vector3 position = entry.Placement.Position;
				if (Vector3.Distance(position, center) < generateInMerters)
				{
					inRangeCount += 1f;
					anyInRange = true;
					continue;
				}
				// The bounds use the x and y of the 3D position, and z is ignored.
				boundsMax.x = Math.Max(position.x, boundsMax.x);
				boundsMax.y = Math.Max(position.y, boundsMax.y);
				boundsMin.x = Math.Min(position.x, boundsMin.x);
				boundsMin.y = Math.Min(position.y, boundsMin.y);
				anyOutOfRange = true;
			}
			// Each rate defaults to 1 when its group is empty, so with nothing generated the
			// result is 1.
			float coverageRate = 1f;
			float clusterRate = 1f;
			if (anyInRange)
			{
				coverageRate = inRangeCount / map.AllEntryInfo.Count();
			}
			if (anyOutOfRange)
			{
				Vector2 size = boundsMax - boundsMin;
				float spread = Math.Max(size.x, size.y);
				// Example: spread 300 and radius 100 give 1 - 300/400 = 0.25, and with coverage
				// 0.5 the result is 0.375; spread 0 gives 1.
				clusterRate = 1f - spread / (spread + generateInMerters);
			}
			return (coverageRate + clusterRate) / 2f;
		}
	}
}
