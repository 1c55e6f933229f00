/*
 * Records one placed prefab, with its name, asset path and world transform, and converts it to and
 * from LitJson. The extension class adds readers that pull strings, floats, vectors and
 * quaternions out of JsonData by key. It also adds writers that emit vectors and quaternions as
 * objects with x, y, z and, for quaternions, w members, the same shape the readers expect.
 */
using System;
using UnityEngine;
using LitJson;

namespace Obtanix.Milero.PrefabPlacement {
	[Serializable]
	public struct PrefabPlacementElement {
		public string PrefabName;
		public string AssetPath;
		public Vector3 Position;
		public Quaternion Rotation;
		public Vector3 LossyScale;

		/// <summary>
		/// Takes world position, rotation and lossy scale from the transform, so the record holds
		/// world-space values.
		/// </summary>
		public PrefabPlacementElement(Transform tf, UnityEngine.Object prefab, string assetPath) {
			this.Position = tf.position;
			this.Rotation = tf.rotation;
			this.LossyScale = tf.lossyScale;

			this.PrefabName = prefab.name;
			this.AssetPath = assetPath;
		}

		/// <summary>
		/// Each value is read by key, so the order in which WriteJson writes the properties does
		/// not matter here.
		/// </summary>
		public PrefabPlacementElement(JsonData json) {
			this.PrefabName = json.GetString("PrefabName");
			this.Position = json.GetVector3("Position");
			this.Rotation = json.GetQuaternion("Rotation");
			this.LossyScale = json.GetVector3("LossyScale");
			this.AssetPath = json.GetString("AssetPath");
		}

		public void WriteJson(JsonWriter writer) {
			writer.WriteObjectStart();

			writer.WritePropertyName("PrefabName");
			writer.Write(PrefabName);

			writer.WritePropertyName("AssetPath");
			writer.Write(AssetPath);

			writer.WritePropertyName("Position");
			writer.Write(Position);

			writer.WritePropertyName("Rotation");
			writer.Write(Rotation);

			writer.WritePropertyName("LossyScale");
			writer.Write(LossyScale);

			writer.WriteObjectEnd();
		}
	}

	public static class LitJsonExtensions {
		public static string GetString(this JsonData target, string key) {
			return target[key].ToString();
		}

		public static float GetFloat(this JsonData target, string key) {
			// Reading through the text form lets one reader take whatever numeric kind LitJson
			// stored, such as an int 2 or a double 2.5.
			return System.Convert.ToSingle(target[key].ToString());
		}

		/// <summary>
		/// Expects an object with x, y and z members, as the Vector3 Write overload below produces.
		/// </summary>
		public static Vector3 GetVector3(this JsonData target, string key) {
			var t = target[key];
			var x = t.GetFloat("x");
			var y = t.GetFloat("y");
			var z = t.GetFloat("z");

			return new Vector3(x, y, z);
		}

		/// <summary>
		/// Expects an object with x, y, z and w members, as the Quaternion Write overload below
		/// produces.
		/// </summary>
		public static Quaternion GetQuaternion(this JsonData target, string key) {
			var t = target[key];
			var x = t.GetFloat("x");
			var y = t.GetFloat("y");
			var z = t.GetFloat("z");
			var w = t.GetFloat("w");

			return new Quaternion(x, y, z, w);
		}

		public static void Write(this JsonWriter target, Vector3 vector) {
			target.WriteObjectStart();
			target.WritePropertyName("x");
			target.Write(vector.x);
			target.WritePropertyName("y");
			target.Write(vector.y);
			target.WritePropertyName("z");
			target.Write(vector.z);
			target.WriteObjectEnd();
		}

		public static void Write(this JsonWriter target, Quaternion quaternion) {
			target.WriteObjectStart();
			target.WritePropertyName("x");
			target.Write(quaternion.x);
			target.WritePropertyName("y");
			target.Write(quaternion.y);
			target.WritePropertyName("z");
			target.Write(quaternion.z);
			target.WritePropertyName("w");
			target.Write(quaternion.w);
			target.WriteObjectEnd();
		}
	}
}
