/*
 * Checks that both Fourier converter components, given a pure tone as their clip, play a clip of
 * the same length and pitch once G is pressed. Each component type gets its own root with an
 * AudioSource, and pitch is measured by counting zero crossings.
 */
using System;
using Obtanix.FourierTest;
using Obtanix.FourierTest2;
using UnityEngine;
using Xunit;

namespace Obtanix.Tests
{
    public class FourierTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so the engine loop is reset before each one.
        /// </summary>
        public FourierTests()
        {
            EngineLoop.Reset();
        }

        // Sign changes a second, halved.
        static float Frequency(float[] samples, int rate)
        {
            var crossings = 0;
            for (var i = 1; i < samples.Length; i++)
            {
                // The < operators bind tighter than !=, so this counts samples whose sign differs
                // from the previous sample's.
                if (samples[i - 1] < 0f != samples[i] < 0f) crossings++;
            }
            // Each cycle crosses twice: the 320 cycles of the tone in 16384 samples give about 640
            // crossings, and 640 / 2 × 44100 / 16384 ≈ 861.3 Hz.
            return crossings / 2f * rate / samples.Length;
        }

        [Fact]
        public void PressingGPlaysAClipThatKeepsTheTonesFrequency()
        {
            // 40 cycles in 2048 samples (80 in 4096), so the tone sits on a frequency bin of both.
            const float tone = 44100f * 40f / 2048f;
            var samples = new float[16384];
            for (var i = 0; i < samples.Length; i++) samples[i] = 0.5f * Mathf.Sin(2f * Mathf.PI * tone * i / 44100f);
            var clip = AudioClip.Create("tone", samples.Length, 1, 44100, false);
            clip.SetData(samples, 0);

            foreach (var type in new[] { typeof(FourierConvert), typeof(FourierConvert2) })
            {
                var go = Scene.Root(type.Name);
                var source = go.AddComponent<AudioSource>();
                go.AddComponent(type).Set("clip", clip);
                go.SetActive(true);
                EngineLoop.Step();
                // G is down for one step only; the step before it runs with G up.
                HostInput.SetKey(KeyCode.G, true);
                EngineLoop.Step();
                HostInput.SetKey(KeyCode.G, false);

                Assert.True(source.isPlaying);
                var played = new float[source.clip.samples];
                source.clip.GetData(played, 0);
                Assert.Equal(samples.Length, played.Length);
                Assert.InRange(Frequency(played, source.clip.frequency), tone * 0.97f, tone * 1.03f);
            }
        }
    }
}
