/*
 * Holds serializable tuning values for prefab generation: generateInMerters with its required
 * value and bounds, frame rate bounds, and the current speed and maximum count.
 */
using System;
using UnityEngine;

namespace Obtanix.Milero.PrefabPlacement {
	[Serializable]
	public class PrefabObjectGeneratorParameter {
		public float requiredGenerateInMerters;
		public float generateInMerters;
		public float generateInMerterMin = 30;
		public float generateInMerterMax = 1000;

		public float minFps = 10;
		public float maxFps = 60;

		public float currentGenerateSpeed = 0.1f;
		public int currentGenerateMaxCount = 10;
	}
}
