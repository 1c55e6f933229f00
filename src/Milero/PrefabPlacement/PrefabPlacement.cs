/*
 * Serializable set of placement roots that can be built from a sequence, read from LitJson data or
 * written as JSON. WriteJson emits an object whose "Roots" array holds each root's own output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LitJson;

namespace Obtanix.Milero.PrefabPlacement {
	[Serializable]
	public class PrefabPlacement {
		[SerializeField] private PrefabPlacementRoot[] roots;

		public PrefabPlacement(IEnumerable<PrefabPlacementRoot> roots) {
			// ToArray copies the sequence, so later changes to the source leave these roots
			// unchanged.
			this.roots = roots.ToArray();
		}

		public PrefabPlacement(JsonData json) {
			// Reads each entry of the "Roots" array, as WriteJson writes it, as a root.
			roots = json["Roots"].OfType<JsonData>().Select(x => new PrefabPlacementRoot(x)).ToArray();
		}

		public PrefabPlacementRoot[] Roots { get { return roots; } }

		public void WriteJson(JsonWriter writer) {
			writer.WriteObjectStart();

			writer.WritePropertyName("Roots");
			writer.WriteArrayStart();
			foreach (PrefabPlacementRoot root in Roots)
				root.WriteJson(writer);
			writer.WriteArrayEnd();

			writer.WriteObjectEnd();
		}
	}
}
