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

		/// <summary>
		/// Returns a rate in [0,1] averaging how much of the map lies within range and how tightly
		/// the out-of-range objects cluster.
		/// </summary>
		public float Calculate(float generateInMerters)
		{
			return CalculateOptimized(generateInMerters);
		}

		public float CalculateOptimized(float generateInMerters)
		{
			bool flag = false;
			bool flag2 = false;
			float num = 0f;
			Vector2 a = new Vector2(float.MinValue, float.MinValue);
			Vector2 b = new Vector2(float.MaxValue, float.MaxValue);
			Vector3 a2 = positionSelector();
			IPlacementObjectEntryInfo[] array = (from x in map.AllEntryInfo
				where x.IsGenerated
				select x).ToArray();
			foreach (IPlacementObjectEntryInfo placementObjectEntryInfo in array)
			{
				Vector3 position = placementObjectEntryInfo.Placement.Position;
				// Generated objects inside the radius count toward coverage; those outside widen
				// the bounding box instead.
				if (Vector3.Distance(position, a2) < generateInMerters)
				{
					num += 1f;
					flag = true;
					continue;
				}
				// The box uses x and y only, not z.
				a.x = Math.Max(position.x, a.x);
				a.y = Math.Max(position.y, a.y);
				b.x = Math.Min(position.x, b.x);
				b.y = Math.Min(position.y, b.y);
				flag2 = true;
			}
			float num2 = 1f;
			float num3 = 1f;
			if (flag)
			{
				// Divides by all entries, generated or not; e.g. 30 in range of 100 entries gives
				// 0.3.
				num2 = num / (float)map.AllEntryInfo.Count();
			}
			if (flag2)
			{
				Vector2 vector = a - b;
				float num4 = Math.Max(vector.x, vector.y);
				// Spread of 100 with radius 50 gives 1 - 100/150 ≈ 0.33; no spread gives 1.
				num3 = 1f - num4 / (num4 + generateInMerters);
			}
			return (num2 + num3) / 2f;
		}
	}
}
