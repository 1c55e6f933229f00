using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Obtanix.Milero
{
	/// <summary>
	/// 加速度から歩数と歩く速さを出す。毎フレームUpdateを呼ぶ
	/// 加速度の大きさが1G(重力)を越えて振れるたびに一歩と数える
	/// </summary>
	public class WalkingSensor
	{
		// SensorTestのvalueと同じ((|a|-0.9)*12)が0.5を越えたら一歩
		const float StepThreshold = 0.5f;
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
			get { return IsWalking ? StepLength * stepTimes.Count / Window : 0f; }
		}

		public void Update()
		{
			var now = Time.time;
			while (stepTimes.Count > 0 && now - stepTimes.Peek() > Window)
			{
				stepTimes.Dequeue();
			}

			var value = Mathf.Max(Input.acceleration.magnitude - 0.9f, 0f) * 12f;
			var isOver = value > StepThreshold;
			if (isOver && !isOverThreshold)
			{
				stepTimes.Enqueue(now);
				stepped.OnNext(Unit.Default);
			}
			isOverThreshold = isOver;
		}
	}
}
