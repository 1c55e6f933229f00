/*
 * Loads the spots of one section. It queries the spot entities, loads the spot asset bundle, then
 * loads one asset per spot whose model flag is visible, and returns the entities together with a
 * map from spot id to asset. The progress notifier is divided in two, one part for the bundle load
 * and one for the asset loads.
 */
using System;
using System.Collections.Generic;
using UniLinq;
using UniRx;
using Obtanix.AssetBundles;
using Obtanix.Milero.Entities;
using Obtanix.Milero.SQLs;
using UnityEngine;

namespace Obtanix.Milero
{
	public class SpotResourceLoader
	{
		public class Response
		{
			private IEnumerable<SpotEntity> spotDataList;

			private Dictionary<int, UnityEngine.Object> spotAssetDic;

			public IEnumerable<SpotEntity> SpotDataList
			{
				get
				{
					return spotDataList;
				}
			}

			public Response(IEnumerable<SpotEntity> spotDataList, Dictionary<int, UnityEngine.Object> spotAssetDic)
			{
				this.spotDataList = spotDataList;
				this.spotAssetDic = spotAssetDic;
			}

			public UnityEngine.Object GetLoadedAsset(int spotId)
			{
				UnityEngine.Object value = null;
				// TryGetValue leaves value null for any spot id that has no loaded asset, such as
				// spots with hidden models.
				spotAssetDic.TryGetValue(spotId, out value);
				return value;
			}
		}

		/// <summary>
		/// Pairs a pending asset load with its spot id, so the finished assets can be keyed by id.
		/// </summary>
		private class SpotAssetLoadRequest : ICompletable, IProgressable
		{
			private readonly IAssetBundleAssetLoadResponse inner;

			private readonly int spotId;

			public float Progress
			{
				get
				{
					return inner.Progress;
				}
			}

			public bool IsCompleted
			{
				get
				{
					return inner.IsCompleted;
				}
			}

			public IAssetBundleAssetLoadResponse InnerRequest
			{
				get
				{
					return inner;
				}
			}

			public int SpotId
			{
				get
				{
					return spotId;
				}
			}

			public SpotAssetLoadRequest(IAssetBundleAssetLoadResponse inner, int spotId)
			{
				if (inner == null)
				{
					throw new ArgumentNullException("inner");
				}
				this.inner = inner;
				this.spotId = spotId;
			}
		}

		private readonly string assetBundlePath;

		private readonly int sectionId;

		public SpotResourceLoader(string assetBundlePath, int sectionId)
		{
			this.sectionId = sectionId;
			this.assetBundlePath = assetBundlePath;
		}

		public IObservable<Response> Load(IProgress<ProgressContext<string>> progressNotifier)
		{
			IProgress<ProgressContext<string>>[] progresses = progressNotifier.GetDividedProgress(2);
			// The stages run in order: entities, then the bundle, then the assets. Null requests
			// from hidden spots are dropped before the dictionary is built, and ToDictionary
			// throws on duplicate spot ids.
			return from entities in LoadSpotEntities()
				from x in LoadSpotAssetBundles(progresses[0])
					select new
					{
						entities = entities,
						AssetBundle = x.AssetBundle
					} into x
					from reqs in LoadSpotAssets(x.entities, x.AssetBundle, progresses[1])
						select new Response(x.entities, (from req in reqs
							where req != null
							select req).ToDictionary((SpotAssetLoadRequest req) => req.SpotId, (SpotAssetLoadRequest req) => req.InnerRequest.Asset));
		}

		private IObservable<SpotEntity[]> LoadSpotEntities()
		{
			return new SpotEntitiesLoadSql(sectionId).Execute();
		}

		private IObservable<IAssetBundleLoadResponse> LoadSpotAssetBundles(IProgress<ProgressContext<string>> progressNotifier)
		{
			Progress<float> progressReporter = new Progress<float>(delegate(float x)
			{
				// Float progress is wrapped into contexts tagged with the spot bundle message.
				progressNotifier.Report(new ProgressContext<string>(x, LoadingMessages.SpotAssetBundle));
			});
			return AssetBundleStoreManager.Instance.Load(assetBundlePath, "assetbundlespot/architectures/prefabs", progressReporter).WhenCompleted();
		}

		private IObservable<SpotAssetLoadRequest[]> LoadSpotAssets(SpotEntity[] entities, AssetBundle assetBundle, IProgress<ProgressContext<string>> progressNotifier)
		{
			// With no spots, no loader is created and an empty array is returned at once.
			if (entities.Count() == 0)
			{
				return Observable.Return(new SpotAssetLoadRequest[0]);
			}
			AssetBundleAssetLoader loader = new AssetBundleAssetLoader(assetBundle);
			// Each hidden spot yields a single null, so CombineLatest still has one slot per
			// entity.
			IObservable<SpotAssetLoadRequest>[] sources = entities.Select((SpotEntity entity) => LoadSpotAsset(entity, loader)).ToArray();
			// CombineLatest emits the full list on every update once all sources have emitted.
			// While any load runs, the average progress is reported, counting null slots as 1:
			// requests at 0.2 and 0.6 plus one null give 0.6. LastOrDefault keeps only the final
			// list, and the where passes it on only if every load has completed.
			return from xs in sources.CombineLatest().Do(delegate(IList<SpotAssetLoadRequest> xs)
			{
				if (xs.Any((SpotAssetLoadRequest x) => x != null && !x.IsCompleted))
				{
					float progress = xs.Average((SpotAssetLoadRequest x) => (x == null) ? 1f : x.Progress);
					progressNotifier.Report(new ProgressContext<string>(progress, LoadingMessages.SpotAsset));
				}
			}).LastOrDefault()
				where xs.All((SpotAssetLoadRequest x) => x == null || x.IsCompleted)
				select xs.ToArray();
		}

		private IObservable<SpotAssetLoadRequest> LoadSpotAsset(SpotEntity entity, AssetBundleAssetLoader loader)
		{
			int spotId = entity.SpotId;
			if (entity.ModelFlag.ModelVisible())
			{
				// Asset names are the spot id padded to four digits, so spot 7 becomes 0007.
				string assetName = entity.SpotId.ToString("D4");
				return from x in loader.LoadAssetAsync(assetName)
					select new SpotAssetLoadRequest(x, spotId);
			}
			// A null item lets this slot emit in CombineLatest without a load.
			return Observable.Return((SpotAssetLoadRequest)null);
		}
	}
}
