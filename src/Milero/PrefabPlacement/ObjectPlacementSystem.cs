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
			// Tying both sets to this component disposes the subscriptions when it is destroyed.
			gpsObserve.AddTo(this);
			observe.AddTo(this);
		}

		public void Initialize(PlacementObjectMap map)
		{
			// Drops the previous schedule and placement stream and disposes the old map before
			// replacing it.
			Clear();
			this.map = map;
			generateDispatcher = new PrefabGenerationDispatcher(this.map);
			destroyDispatcher = new PrefabDestructionDispatcher(this.map);
			parameter = new PrefabObjectGeneratorParameter();
			DistanceBasedGenerationRateCalculator distanceBasedGenerationRateCalculator = new DistanceBasedGenerationRateCalculator(this.map, () => SingletonBehaviour<MainScene>.Instance.Player.Position);
			FpsBasedParameterCalculator fpsBasedParameterCalculator = new FpsBasedParameterCalculator(() => SingletonBehaviour<AppMain>.Instance.AverageFps);
			PeriodicParameterCalculationScheduler periodicParameterCalculationScheduler = new PeriodicParameterCalculationScheduler(fpsBasedParameterCalculator, distanceBasedGenerationRateCalculator);
			periodicParameterCalculationScheduler.Schedule(parameter).AddTo(observe);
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
			// Each pass reads the current parameters and player position, finishes its destroy and
			// generate work, then Repeat starts the next pass.
			return Observable.Repeat(Observable.Create<Unit>(delegate(IObserver<Unit> observer)
			{
				float meaters = parameter.generateInMerters;
				int maxCount = parameter.currentGenerateMaxCount;
				return GetDestroyAndGenerateSetsStream(meaters, maxCount, SingletonBehaviour<MainScene>.Instance.Player.Position).SelectMany(delegate(IPlacementObjectEntryInfo[][] x)
				{
					IObservable<Unit> source = destroyDispatcher.Execute(x[0], () => parameter.currentGenerateSpeed);
					IObservable<Unit> other = generateDispatcher.Execute(x[1], () => parameter.currentGenerateSpeed);
					return source.Merge(other).LastOrDefault();
				}).Subscribe(observer);
			}));
		}

		private IObservable<IPlacementObjectEntryInfo[][]> GetDestroyAndGenerateSetsStream(float meaters, int maxCount, Vector3 position)
		{
			return Observable.Create<IPlacementObjectEntryInfo[][]>(delegate(IObserver<IPlacementObjectEntryInfo[][]> observer)
			{
				IPlacementObjectEntryInfo[][] destroyAndGenerateSets = GetDestroyAndGenerateSets(meaters, maxCount, position);
				observer.OnNext(destroyAndGenerateSets);
				observer.OnCompleted();
				return Disposable.Empty;
			}).SubscribeOn(Scheduler.ThreadPool).ObserveOnMainThread();
		}

		private IPlacementObjectEntryInfo[][] GetDestroyAndGenerateSets(float meaters, int maxCount, Vector3 position)
		{
			IPlacementObjectEntryInfo[] array = map.AllEntryInfo.ToArray();
			IPlacementObjectEntryInfo[] destroyItems = (from x in array
				where x.IsGenerated && Vector3.Distance(x.Placement.Position, position) > meaters
				orderby -Vector3.Distance(x.Placement.Position, position)
				select x).Take(maxCount).ToArray();
			IPlacementObjectEntryInfo[] item = (from x in array
				where !x.IsGenerated && Vector3.Distance(x.Placement.Position, position) < meaters
				orderby Vector3.Distance(x.Placement.Position, position)
				select x).Take(maxCount).ToArray();
			return new IPlacementObjectEntryInfo[][]
			{
				destroyItems,
				item
			};
		}

		public void Place()
		{
			gpsObserve.Clear();
			// The first placement covers eight times the minimum range with no count limit so the
			// start area fills at once.
			float meaters = parameter.generateInMerterMin * 8f;
			int maxCount = int.MaxValue;
			IPlacementObjectEntryInfo[][] destroyAndGenerateSets = GetDestroyAndGenerateSets(meaters, maxCount, SingletonBehaviour<MainScene>.Instance.Player.Position);
			IObservable<Unit> source = destroyDispatcher.ExecuteImmediate(destroyAndGenerateSets[0]);
			IObservable<Unit> other = generateDispatcher.ExecuteImmediate(destroyAndGenerateSets[1]);
			// Destruction runs one frame ahead of generation; automatic placement starts only
			// after both finish.
			source.DelayFrame(1).SelectMany(other).SelectMany(StartAutoPlacement())
				.Subscribe()
				.AddTo(gpsObserve);
		}
	}
}
