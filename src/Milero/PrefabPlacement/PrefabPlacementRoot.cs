/*
 * Serializable named group of placement elements, built from a sequence or read from LitJson data.
 * WriteJson writes it as an object with a "Name" string and a "Prefabs" array of element objects.
 * The JsonData constructor reads those same keys, so WriteJson output reads back into a root with
 * the same data.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace Obtanix.Milero.PrefabPlacement {
	[Serializable]
	public class PrefabPlacementRoot {
		[SerializeField] private string name;

		[SerializeField] private PrefabPlacementElement[] elements;

		public PrefabPlacementRoot(string name, IEnumerable<PrefabPlacementElement> elements) {
			this.name = name;
			this.elements = elements.ToArray();
		}

		public PrefabPlacementRoot(JsonData json) {
			name = json.GetString("Name");
			var jsonElements = json["Prefabs"];
			var list = new List<PrefabPlacementElement>();
			// Only JsonData items of the "Prefabs" array are kept, each becoming an element in
			// array order.
			foreach (JsonData entry in jsonElements.OfType<JsonData>()) {
				list.Add(new PrefabPlacementElement(entry));
			}
			elements = list.ToArray();
		}


		public string Name { get { return name; } }

		public PrefabPlacementElement[] Elements { get { return elements; } }

		public void WriteJson(JsonWriter writer) {
			writer.WriteObjectStart();

			writer.WritePropertyName("Name");
			writer.Write(Name);

			writer.WritePropertyName("Prefabs");
			writer.WriteArrayStart();
			foreach (PrefabPlacementElement element in Elements) {
				element.WriteJson(writer);
			}
			writer.WriteArrayEnd();

			writer.WriteObjectEnd();
		}
	}
}
