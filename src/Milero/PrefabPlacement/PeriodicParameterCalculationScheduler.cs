/*
 * Keeps a generator parameter up to date on two timers. Every frame it recomputes the parameter
 * from the most recent generation rate, and every half second it recomputes that rate from the
 * parameter's generateInMerters value. lastGenerationRate carries the rate from the rate timer to
 * the frame timer. Schedule runs both calculations once before starting the timers. Disposing the
 * returned CompositeDisposable stops both subscriptions.
 */
using System;
using UniRx;

namespace Obtanix.Milero.PrefabPlacement {
	public class PeriodicParameterCalculationScheduler : IParameterCalculationScheduler {
		private readonly IParameterCalculator parameterCalculater;
		private readonly IGenerationRateCalculator rateCalculater;

		/// <summary>最後に求めた生成レート</summary>
		private float lastGenerationRate = 1f;

		public PeriodicParameterCalculationScheduler(IParameterCalculator parameterCalculater, IGenerationRateCalculator rateCalculater) {
			this.parameterCalculater = parameterCalculater;
			this.rateCalculater = rateCalculater;
		}

		public IDisposable Schedule(PrefabObjectGeneratorParameter parameter) {
			// Runs both calculations at once, so the parameter holds computed values before the
			// first frame tick.
			DoImmediate(parameter);

			// Paramter の計算
			var parameterTimer = Observable
				.Create<Unit>(observer => {
					return Observable
						.IntervalFrame(1)
						.Select(x => Unit.Default)
						.Subscribe(observer);
				})
				.Subscribe(_ => {
					// Paramter の計算
					parameterCalculater.Calculate(parameter, lastGenerationRate);
				});

			// 生成レートの計算
			var rateTimer = Observable
				.Create<Unit>(observer => {
					// This timer's subscription is made on the thread pool through SubscribeOn
					// below, not on the frame loop.
					return Observable
						.Interval(TimeSpan.FromSeconds(0.5))
						.Select(_ => Unit.Default)
						.Subscribe(observer);
				})
				.SubscribeOn(Scheduler.ThreadPool)
				.Subscribe(_ => {
					// 生成レートの計算
					CalculateGenerationRate(parameter);
				});



			return new CompositeDisposable(parameterTimer, rateTimer);
		}

		private void CalculateGenerationRate(PrefabObjectGeneratorParameter parameter) {
			lastGenerationRate = rateCalculater.Calculate(parameter.generateInMerters);
		}

		private void DoImmediate(PrefabObjectGeneratorParameter parameter) {
			// The rate is computed first so the parameter calculation uses this call's rate rather
			// than the initial value of 1.
			CalculateGenerationRate(parameter);
			parameterCalculater.Calculate(parameter, lastGenerationRate);
		}
	}
}
