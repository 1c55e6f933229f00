/*
 * Counts steps from accelerometer spikes and derives walking speed from the steps in the last
 * Window seconds. Update must run every frame to keep the queue and the threshold flag current.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Obtanix.Milero
{
	/// <summary>
	/// 加速度から歩数と歩く速さを出す。毎フレームUpdateを呼ぶ
	/// 加速度の大きさが重力(1G)よりStepThreshold以上強くなるたびに一歩と数える
	/// 次の一歩は1Gを下回ってから数える
	/// </summary>
	public class WalkingSensor
	{
		// 1Gとの差(G)
		const float StepThreshold = 0.1f;
		// 一歩の長さ(m)
		const float StepLength = 0.7f;
		// この秒数の間の歩数で速さを出す
		const float Window = 2f;

		readonly Subject<Unit> stepped = new Subject<Unit>();
		readonly Queue<float> stepTimes = new Queue<float>();
		bool isOverThreshold;

		public IObservable<Unit> Stepped
		{
			get { return stepped; }
		}

		/// <summary>
		/// 直近Window秒に二歩以上
		/// </summary>
		public bool IsWalking
		{
			get { return stepTimes.Count >= 2; }
		}

		public float CurrentWalkingMetersPerSecond
		{
			// For example, three steps in the window give 0.7 × 3 / 2 = 1.05 m/s. A single step
			// counts as not walking and gives 0.
			get { return IsWalking ? StepLength * stepTimes.Count / Window : 0f; }
		}

		public void Update()
		{
			var now = Time.time;
			while (stepTimes.Count > 0 && now - stepTimes.Peek() > Window)
			{
				stepTimes.Dequeue();
			}

			// The flag stays set until the value drops below zero, so one spike counts as only one
			// step.
			var value = Input.acceleration.magnitude - 1f;
			if (!isOverThreshold && value > StepThreshold)
			{
				isOverThreshold = true;
				stepTimes.Enqueue(now);
				stepped.OnNext(Unit.Default);
			}
			else if (isOverThreshold && value < 0f)
			{
				isOverThreshold = false;
			}
		}
	}
}
