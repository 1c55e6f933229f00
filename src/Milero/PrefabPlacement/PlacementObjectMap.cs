/*
 * Tracks every prefab placement entry and creates or removes its scene object on request. The
 * constructor makes one empty GameObject per placement root under the given parent. It then
 * registers an Entry for each element of that root, keyed by a description whose identity is a
 * fresh Guid. Load fetches the prefab by name and instantiates it under its root object; Destroy
 * removes it. Both do nothing for an entry already in that state. Dispose destroys the root
 * objects, and with them any generated children, then forgets all entries.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

namespace Obtanix.Milero.PrefabPlacement {
	public class PlacementObjectMap : IDisposable {
		/// <summary>
		/// Pairs a root's scene container with its placement data; Name reads through Placement, so
		/// Placement must be set first.
		/// </summary>
		public class EntryRoot {
			public GameObject GameObject { get; set; }
			public PrefabPlacementRoot Placement { get; set; }
			public string Name { get { return Placement.Name; } }
		}

		public class Entry : IPlacementObjectEntryInfo {
			private Guid instanceId;

			/// <summary>
			/// Each Entry gets a new Guid, so two entries with the same prefab and root still have
			/// different keys.
			/// </summary>
			public Entry() {
				instanceId = Guid.NewGuid();
			}

			public Guid InstanceId { get { return instanceId; } }
			public PrefabPlacementElement Placement { get; set; }
			public EntryRoot Root { get; set; }
			public string Name { get { return Placement.PrefabName; } }
			public GameObject GameObject { get; set; }
			/// <summary>
			/// This uses Unity's null comparison, so an object destroyed elsewhere also reads as
			/// not generated.
			/// </summary>
			public bool IsGenerated { get { return GameObject != null; } }

			public PlacementObjectEntryDescription Description {
				get {
					// A new description is built on each call, yet it equals the earlier ones
					// because equality uses only the Guid.
					return new PlacementObjectEntryDescription(instanceId, Root.Name, Name);
				}
			}
		}

		private readonly PrefabPlacement placement;
		private readonly Transform parent;

		private readonly ILoader<string, UnityEngine.Object> loader;

		private readonly List<EntryRoot> roots;

		/// <summary>
		/// Every value stored here is an Entry, which Load and Destroy cast back to.
		/// </summary>
		private readonly Dictionary<PlacementObjectEntryDescription, IPlacementObjectEntryInfo> entries
			= new Dictionary<PlacementObjectEntryDescription, IPlacementObjectEntryInfo>();

		public PlacementObjectMap(PrefabPlacement placement, ILoader<string, UnityEngine.Object> loader, Transform parent) {
			this.placement = placement;
			this.parent = parent;
			this.loader = loader;
			// Roots are created before the loop because each Entry links to its EntryRoot.
			this.roots = new List<EntryRoot>(GenerateRoots());

			foreach (var root in roots) {
				foreach (var elem in root.Placement.Elements) {
					var e = new Entry() { Placement = elem, Root = root };
					entries.Add(e.Description, e);
				}
			}
		}

		/// <summary>全部の配置情報</summary>
		public IEnumerable<IPlacementObjectEntryInfo> AllEntryInfo {
			get { return entries.Values; }
		}

		/// <summary>配置済みエントリーから親を作る</summary>
		/// <returns>エントリー親</returns>
		private EntryRoot[] GenerateRoots() {
			return placement.Roots.Select(root => {
				var generated = new GameObject(root.Name);
				// Passing false keeps the new object's local values, so each root sits at the
				// parent's own position.
				generated.transform.SetParent(parent, false);

				return new EntryRoot() { GameObject = generated, Placement = root };
			}).ToArray();
		}

		public IObservable<Unit> Load(PlacementObjectEntryDescription description) {
			// The indexer throws for a description this map did not register, which includes any
			// description after Dispose.
			var entry = entries[description] as Entry;

			if (entry.IsGenerated) {
				// 既に配置済みだったら何もしない
				return Observable.Return(Unit.Default);
			}

			// The asset is requested by prefab name; AssetPath is not used here.
			return loader.Load(entry.Name)
				.SelectMany(asset => GenerateObject(entry, asset));
		}

		private IObservable<Unit> GenerateObject(Entry entry, UnityEngine.Object asset) {

			// An asset that is not a GameObject leaves the entry ungenerated, yet a Unit is still
			// emitted.
			var go = asset as GameObject;
			if (go != null) {
				var generated = MonoBehaviour.Instantiate(go);
				generated.transform.SetParent(entry.Root.GameObject.transform, false);
				// Position and rotation are applied as world values after parenting, and the
				// recorded lossy scale is applied as local scale.
				generated.transform.position = entry.Placement.Position;
				generated.transform.rotation = entry.Placement.Rotation;
				generated.transform.localScale = entry.Placement.LossyScale;

				// エントリーに紐付け
				entry.GameObject = generated;
			}

			return Observable.Return(Unit.Default);
		}

		public IObservable<Unit> Destroy(PlacementObjectEntryDescription description) {
			Entry entry = entries[description] as Entry;

			if (entry.IsGenerated) {
				// エントリーに配置されたゲームオブジェクトを削除
				GameObject.Destroy(entry.GameObject);
				// Clearing the reference at once makes IsGenerated false right away, since
				// Object.Destroy takes effect later in the frame.
				entry.GameObject = null;
			}

			return Observable.Return(Unit.Default);
		}

		public void Dispose() {
			// 残りのバインドを解消
			foreach (var root in roots) {
				GameObject.Destroy(root.GameObject);
			}
			roots.Clear();
			entries.Clear();
		}
	}

	/// <summary>
	/// エントリー識別子
	/// </summary>
	public struct PlacementObjectEntryDescription {
		/// <summary>
		/// RootName and Name are carried for reading only; hashing and equality look at InstanceId
		/// alone.
		/// </summary>
		public PlacementObjectEntryDescription(Guid id, string rootName, string name) {
			InstanceId = id;
			RootName = rootName;
			Name = name;
		}

		public Guid InstanceId { get; private set; }
		public string RootName { get; private set; }
		public string Name { get; private set; }

		// ハッシュマップ内で使われるためGetHashCode, Equalsを実装する
		public override int GetHashCode() {
			return InstanceId.GetHashCode();
		}

		// 生成したインスタンスが同一かどうか
		public override bool Equals(object obj) {
			PlacementObjectEntryDescription descObj;
			// Unboxing null or another type throws, which is caught and reported as not equal.
			try {
				descObj = (PlacementObjectEntryDescription) obj;
			}
			catch {
				return false;
			}

			// 一致しているかどうか
			return
				InstanceId == descObj.InstanceId;
		}
	}
}
