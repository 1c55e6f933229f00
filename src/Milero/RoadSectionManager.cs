/*
 * Tracks the current road section and its loaded resource, and switches between sections as an
 * observable pipeline. Initialize only reads the section row from the database into CurrentSection
 * and loads no resources. Transfer raises TransitBegin, unloads the current section's resource,
 * then has the nested transferer load the new section's resources and read its section row; on
 * success it replaces both current values and raises TransitEnd. A resource load failure is logged
 * and rethrown wrapped twice, first as SectionTransferException and then as
 * RoadSectionTransferException.
 */
using UnityEngine;
using System.Linq;
using System;
using Obtanix.Milero.SQLs;
using UniRx;
using Obtanix.Milero.Entities;
using Obtanix.Milero.Loaders;

namespace Obtanix.Milero
{
	/// <summary>
	/// 街道の遷移を管理します。
	/// </summary>
	public class RoadSectionManager : SingletonBehaviour<RoadSectionManager>
	{
		/// <summary>
		/// 現在の街道。
		/// </summary>
		public RoadSection CurrentSection { get; private set; }

		/// <summary>
		/// 現在の街道リソース。
		/// </summary>
		public RoadSectionResource CurrentResource { get; private set; }

		/// <summary>
		/// 遷移を開始したイベントストリーム。
		/// </summary>
		readonly Subject<Unit> transitBegin = new Subject<Unit>();

		/// <summary>
		/// 遷移を開始したイベントストリーム。
		/// </summary>
		public IObservable<Unit> TransitBegin { get { return transitBegin.AsObservable(); } }

		/// <summary>
		/// 遷移を終了したイベントストリーム。
		/// </summary>
		readonly Subject<Unit> transitEnd = new Subject<Unit>();

		/// <summary>
		/// 遷移を終了したイベントストリーム。
		/// </summary>
		public IObservable<Unit> TransitEnd { get { return transitEnd.AsObservable(); } }

		/// <param name="sectionId">初期化する区間ID</param>
		public IObservable<Unit> Initialize(int sectionId)
		{
			var sql = new RoadSectionLoadSql(sectionId);
			// Only CurrentSection is set here; CurrentResource is left as it was.
			return sql.Execute().Do(x => CurrentSection = x).AsUnitObservable();
		}

		readonly SectionTransferer transferer = new SectionTransferer();

		/// <param name="sectionId">遷移する区間ID</param>
		public IObservable<Unit> Transfer(int sectionId, IProgress<ProgressContext<string>> progress = null)
		{
			// This check runs when Transfer is called, before any subscription. Asking for the
			// section already current yields an empty observable, so neither TransitBegin nor
			// TransitEnd fires.
			if (CurrentSection != null && CurrentSection.Id == sectionId)
			{
				return Observable.Empty<Unit>();
			}

			return RxUtility.Create(() =>
			{
				// TransitBegin fires before unloading, so listeners see it even if the load later
				// fails, while TransitEnd is raised only on success.
				transitBegin.OnNext(Unit.Default);

				return UnloadCurrentSectionResource().SelectMany(_ =>
					transferer.Transfer(sectionId, progress)
						.Catch<TransferResult, SectionTransferException>(ex =>
						{
							// Only SectionTransferException is caught and wrapped here; any other
							// error passes through unchanged.
							Debug.LogError(ex);
							return Observable.Throw<TransferResult>(
								new RoadSectionTransferException("街道のリソースロードに失敗しました。", ex));
						})
						.Do(result =>
						{
							// Both fields are updated before TransitEnd fires, so its listeners
							// read the new section and resource.
							CurrentSection = result.RoadSection;
							CurrentResource = result.Resource;
							transitEnd.OnNext(Unit.Default);
						})
						.Do(__ => ResourceManager.Instance.RoadSection.Unload(CurrentSection.Id))
						.DoOnCompleted(() => Resources.UnloadUnusedAssets())
						.AsUnitObservable()
				);
			});
		}

		/// <summary>
		/// With no current section it emits one unit at once, so the SelectMany in Transfer still
		/// goes on to the load. Otherwise it waits for Unity's UnloadUnusedAssets operation to
		/// finish before emitting.
		/// </summary>
		private IObservable<Unit> UnloadCurrentSectionResource()
		{
			if (CurrentSection == null)
			{
				return Observable.Return(Unit.Default);
			}

			return RxUtility.Create(() =>
			{
				// CurrentSection keeps the old section here, so between the unload and the load
				// listeners see the old section with a null resource.
				CurrentResource = null;
				ResourceManager.Instance.RoadSection.Unload(CurrentSection.Id);
				return Resources.UnloadUnusedAssets().AsObservable().AsUnitObservable();
			});
		}

		/// <summary>
		/// Loads the section's resources first and reads the section row only after they arrive,
		/// then pairs the two in a TransferResult.
		/// </summary>
		private class SectionTransferer
		{
			public IObservable<TransferResult> Transfer(int sectionId, IProgress<ProgressContext<string>> progress = null)
			{
				return RxUtility.Create(() =>
				{
					return LoadResources(sectionId, progress)
						.Catch<RoadSectionResource, ResourceLoadException>(ex =>
						{
							Debug.LogError(ex);
							return Observable.Throw<RoadSectionResource>(
								new SectionTransferException("街道のリソースロードに失敗しました。", ex));
						})
						.SelectMany(resource =>
						{
							// An error from this SQL is not wrapped, unlike a
							// ResourceLoadException from the resource load above.
							var sql = new RoadSectionLoadSql(sectionId);

							return sql.Execute().Select(section => new TransferResult()
							{
								Resource = resource,
								RoadSection = section
							});
						});
				});
			}

			private IObservable<RoadSectionResource> LoadResources(int sectionId, IProgress<ProgressContext<string>> progress = null)
			{
				return RxUtility.Create(() =>
				{
					if (progress == null)
					{
						// A null progress is replaced with a reporter that ignores every report,
						// so the loader always receives a non-null one.
						progress = new Progress<ProgressContext<string>>(_ => { });
					}

					return ResourceManager.Instance.RoadSection.Load(sectionId, progress);
				});
			}
		}

		/// <summary>
		/// Carries the loaded section row and its resources from the transferer back to Transfer.
		/// </summary>
		private class TransferResult
		{
			public RoadSection RoadSection { get; set; }

			public RoadSectionResource Resource { get; set; }
		}

		private class SectionTransferException : Exception
		{
			public SectionTransferException(string message, Exception inner) : base(message, inner) { }
		}
	}
}
