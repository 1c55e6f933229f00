using System;
using UnityEngine;

namespace Obtanix.Milero.PrefabPlacement
{
	public class FpsBasedParameterCalculator : IParameterCalculator
	{
		private readonly Func<float> fpsSelector;

		public FpsBasedParameterCalculator(Func<float> fpsSelector)
		{
			this.fpsSelector = fpsSelector;
		}

		public void Calculate(PrefabObjectGeneratorParameter p, float currentGenerationRate)
		{
			float num = fpsSelector();
			// Fps at or below minFps gives t = 0 (minimum range); at or above maxFps gives t = 1.
			float t = Mathf.Clamp((num - p.minFps) / (p.maxFps - p.minFps), 0f, 1f);
			p.requiredGenerateInMerters = p.generateInMerterMin + (p.generateInMerterMax - p.generateInMerterMin) * t;
			p.generateInMerters = LerpRecursive(p.generateInMerters, p.requiredGenerateInMerters, 0.3f, 2);
			// The rate to the 15th power keeps speed near zero until the rate is close to 1, e.g.
			// 0.9 gives about 0.62.
			p.currentGenerateSpeed = Mathf.Pow(currentGenerationRate, 15f) * 3f;
			p.currentGenerateMaxCount = 10;
		}

		private float LerpRecursive(float a, float b, float t, int count)
		{
			// Step size shrinks as a and b approach each other, so the range drifts rather than
			// jumps; a of zero gives an infinite ratio.
			float a2 = Mathf.Abs(b / a);
			a2 = ((!(a2 > 1f)) ? a2 : (1f / a2));
			a2 = 1f - a2;
			float num = a + (b - a) * t * a2;
			if (count <= 1)
			{
				return num;
			}
			return LerpRecursive(num, b, t, count - 1);
		}
	}
}
