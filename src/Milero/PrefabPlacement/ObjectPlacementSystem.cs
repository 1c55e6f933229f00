/*
 * Keeps placement objects generated near the player and destroyed far away. Initialize must run
 * first: it disposes any previous map, builds both dispatchers and starts a scheduler that updates
 * the shared parameter from fps and the distance-based rate. Place then handles everything within
 * eight times the minimum radius at once. After that it repeats rounds that compute, off the main
 * thread, which far entries to destroy and which near ones to generate, capped by the parameter's
 * max count.
 */
using System;
using System.Linq;
using UnityEngine;
using Obtanix.Milero.Scenes;
using UniRx;

namespace Obtanix.Milero.PrefabPlacement
{
	public class ObjectPlacementSystem : SingletonBehaviour<ObjectPlacementSystem>
	{
		private PlacementObjectMap map;

		[SerializeField]
		private PrefabObjectGeneratorParameter parameter;

		private PrefabGenerationDispatcher generateDispatcher;

		private PrefabDestructionDispatcher destroyDispatcher;

		private readonly CompositeDisposable observe = new CompositeDisposable();

		private readonly CompositeDisposable gpsObserve = new CompositeDisposable();

		protected override void Awake()
		{
			base.Awake();
			// Both groups are disposed with this component, while Clear only empties them, so they
			// stay usable for the next Initialize or Place.
			gpsObserve.AddTo(this);
			observe.AddTo(this);
		}

		public void Initialize(PlacementObjectMap map)
		{
			Clear();
			this.map = map;
			generateDispatcher = new PrefabGenerationDispatcher(this.map);
			destroyDispatcher = new PrefabDestructionDispatcher(this.map);
			// A fresh parameter replaces the serialized one on every Initialize.
			parameter = new PrefabObjectGeneratorParameter();
			DistanceBasedGenerationRateCalculator rateCalculator = new DistanceBasedGenerationRateCalculator(this.map, () => MainScene.Instance.Player.Position);
			FpsBasedParameterCalculator parameterCalculator = new FpsBasedParameterCalculator(() => AppMain.Instance.AverageFps);
			PeriodicParameterCalculationScheduler scheduler = new PeriodicParameterCalculationScheduler(parameterCalculator, rateCalculator);
			// The scheduler subscription lives in observe, so the next Initialize stops it.
			scheduler.Schedule(parameter).AddTo(observe);
		}

		private void Clear()
		{
			observe.Clear();
			gpsObserve.Clear();
			if (map != null)
			{
				map.Dispose();
			}
		}

		private IObservable<Unit> StartAutoPlacement()
		{
			// Repeat subscribes again after each round completes, so the radius and max count are
			// read from the parameter anew every round.
			return Observable.Repeat(Observable.Create<Unit>(delegate(IObserver<Unit> observer)
			{
				float meaters = parameter.generateInMerters;
				int maxCount = parameter.currentGenerateMaxCount;
				return GetDestroyAndGenerateSetsStream(meaters, maxCount, MainScene.Instance.Player.Position).SelectMany(delegate(IPlacementObjectEntryInfo[][] sets)
				{
					// Speed is passed as a selector, so the dispatchers can see parameter updates
					// made during a round.
					IObservable<Unit> destruction = destroyDispatcher.Execute(sets[0], () => parameter.currentGenerateSpeed);
					IObservable<Unit> generation = generateDispatcher.Execute(sets[1], () => parameter.currentGenerateSpeed);
					// A round ends only after both destruction and generation have completed.
					return destruction.Merge(generation).LastOrDefault();
				}).Subscribe(observer);
			}));
		}

		private IObservable<IPlacementObjectEntryInfo[][]> GetDestroyAndGenerateSetsStream(float meaters, int maxCount, Vector3 position)
		{
			// The sets are computed on the thread pool, and the result is delivered back on the
			// main thread.
			return Observable.Create<IPlacementObjectEntryInfo[][]>(delegate(IObserver<IPlacementObjectEntryInfo[][]> observer)
			{
				observer.OnNext(GetDestroyAndGenerateSets(meaters, maxCount, position));
				observer.OnCompleted();
				return Disposable.Empty;
			}).SubscribeOn(Scheduler.ThreadPool).ObserveOnMainThread();
		}

		private IPlacementObjectEntryInfo[][] GetDestroyAndGenerateSets(float meaters, int maxCount, Vector3 position)
		{
			IPlacementObjectEntryInfo[] entries = map.AllEntryInfo.ToArray();
			// Destroy candidates are generated and farther than the radius, farthest first;
			// generate candidates are not generated and nearer, nearest first. An entry at exactly
			// the radius falls in neither set.
			IPlacementObjectEntryInfo[] destroyItems = (from x in entries
				where x.IsGenerated && Vector3.Distance(x.Placement.Position, position) > meaters
				orderby -Vector3.Distance(x.Placement.Position, position)
				select x).Take(maxCount).ToArray();
			IPlacementObjectEntryInfo[] generateItems = (from x in entries
				where !x.IsGenerated && Vector3.Distance(x.Placement.Position, position) < meaters
				orderby Vector3.Distance(x.Placement.Position, position)
				select x).Take(maxCount).ToArray();
			return new IPlacementObjectEntryInfo[][]
			{
				destroyItems,
				generateItems
			};
		}

		public void Place()
		{
			// Stops any earlier auto-placement loop before a new one starts.
			gpsObserve.Clear();
			// The radius here is wider than the loop's, for example a generateInMerterMin of 50
			// gives 400, and there is no count cap.
			float meaters = parameter.generateInMerterMin * 8f;
			int maxCount = int.MaxValue;
			IPlacementObjectEntryInfo[][] destroyAndGenerateSets = GetDestroyAndGenerateSets(meaters, maxCount, MainScene.Instance.Player.Position);
			IObservable<Unit> destruction = destroyDispatcher.ExecuteImmediate(destroyAndGenerateSets[0]);
			IObservable<Unit> generation = generateDispatcher.ExecuteImmediate(destroyAndGenerateSets[1]);
			// Generation is subscribed one frame after destruction emits, then the endless auto
			// loop starts, and the whole chain is held in gpsObserve.
			destruction.DelayFrame(1).SelectMany(generation).SelectMany(StartAutoPlacement())
				.Subscribe()
				.AddTo(gpsObserve);
		}
	}
}
