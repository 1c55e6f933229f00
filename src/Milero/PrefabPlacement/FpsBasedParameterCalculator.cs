/*
 * Updates the generator parameters from the frame rate. The target radius is interpolated between
 * its min and max by where fps sits between minFps and maxFps, the current radius eases toward it,
 * and the speed follows the generation rate.
 */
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
			float fps = fpsSelector();
			// Example: minFps 20, maxFps 60 and fps 50 give t 0.75; any fps below 20 clamps to 0.
			float t = Mathf.Clamp((fps - p.minFps) / (p.maxFps - p.minFps), 0f, 1f);
			p.requiredGenerateInMerters = p.generateInMerterMin + (p.generateInMerterMax - p.generateInMerterMin) * t;
			p.generateInMerters = LerpRecursive(p.generateInMerters, p.requiredGenerateInMerters, 0.3f, 2);
			// The 15th power keeps speed low until the rate nears 1: rate 0.9 gives about 0.62.
			p.currentGenerateSpeed = Mathf.Pow(currentGenerationRate, 15f) * 3f;
			p.currentGenerateMaxCount = 10;
		}

		private float LerpRecursive(float a, float b, float t, int count)
		{
			// The step shrinks as a and b get closer, since ratio becomes 1 - min(|b/a|, |a/b|).
			// Example: a 100 and b 200 give 115, then a second pass gives about 125.8.
			float ratio = Mathf.Abs(b / a);
			ratio = ratio > 1f ? 1f / ratio : ratio;
			ratio = 1f - ratio;
			float next = a + (b - a) * t * ratio;
			if (count <= 1)
			{
				return next;
			}
			return LerpRecursive(next, b, t, count - 1);
		}
	}
}
