/*
 * When G is pressed, the clip's samples are cut into 2048-sample frames and each frame is
 * Hanning-windowed. FourierConverter.Convert then reduces each frame to its single strongest
 * frequency bin and transforms it back. The frames are joined and played as a new one-channel
 * clip. Start must run first, because it fills data from the clip. The read and set-position
 * callbacks share the position field, which decides where in the converted array each read begins.
 */
using System.Linq;
using UnityEngine;

namespace Obtanix.FourierTest
{
    public class FourierConvert : MonoBehaviour
    {
        [SerializeField] AudioClip clip;

        private float[] data;
        private int position;

        void Start()
        {
            // GetData fills the array with samples × channels values, with channels interleaved.
            // Multi-channel audio is later treated as one channel.
            var samples = new float[clip.samples * clip.channels];
            clip.GetData(samples, 0);
            this.data = samples;
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.G))
            {
                Debug.Log("fft");
                Debug.Log($"length = {this.data.Length}");
                // ToArray builds a new array, so converting frames never touches the samples
                // stored in data.
                var converted = this.data.Select(x => x).ToArray();
                // 2048 is a power of two, which the radix-2 FFT below requires.
                converted = ConvertSplit(converted, 2048);

                // The new clip is one channel at 44100 Hz, converted.Length samples long, and
                // streams from converted through OnAudioRead.
                var convertedClip = AudioClip.Create(
                    "test",
                    converted.Length,
                    1,
                    44100,
                    false,
                    (buffer) => OnAudioRead(converted, buffer),
                    OnAudioSetPosition
                    );

                var audioSource = GetComponent<AudioSource>();
                audioSource.clip = convertedClip;
                // PlayOneShot plays the new clip from its start each time G is pressed.
                audioSource.PlayOneShot(convertedClip);
                Debug.Log("fft completed");
            }
        }

        float[] ConvertSplit(float[] data, int div)
        {
            var aggregation = new System.Collections.Generic.List<float[]>();
            // Integer division drops the trailing partial frame. For example, 100000 samples give
            // 48 frames covering 98304 samples, and the last 1696 samples are left out.
            var loopCount = data.Length / div;
            for (int i = 0; i < loopCount; i++)
            {
                var frame = new float[div];
                var begin = i * div;

                for (int j = 0; j < div; j++)
                {
                    frame[j] = data[begin + j];
                }

                frame = HanningWindow(frame);

                // Convert returns an array the same length as the frame, so the joined output has
                // loopCount × div samples.
                frame = FourierConverter.Convert(frame);
                aggregation.Add(frame);
            }
            // aggregationに合成
            return aggregation.SelectMany(x => x).ToArray();
        }

        /// <summary>
        /// position counts completed reads, so each read starts at position × buffer length in converted.
        /// </summary>
        void OnAudioRead(float[] converted, float[] buffer)
        {
            for (var i = 0; i < buffer.Length; i++)
            {
                buffer[i] = converted[position * buffer.Length + i];
            }

            position++;
        }

        void OnAudioSetPosition(int newPosition)
        {
            // Overwrites the read counter that OnAudioRead multiplies by the buffer length. The
            // clip calls this whenever its playback position is set.
            this.position = newPosition;
        }

        /// <summary>
        /// Each sample is weighted by 0.5·(1 − cos(2πi/(length+1))). For a length of 2048, i = 0
        /// gets weight 0, and i = 1024 gets a weight very close to 1, which tapers the frame edges
        /// toward zero.
        /// </summary>
        float[] HanningWindow(float[] array)
        {
            var length = array.Length;
            return array
                .Select((val, i) =>
                    val * (0.5f * (1 - Mathf.Cos(Mathf.PI * i * 2.0f / (length + 1))))
                    )
                    .ToArray();
        }

        void OnDrawGizmos()
        {
        }
    }

    /// <summary>
    /// A frame passes through a forward FFT and its magnitudes are measured. Every bin except the
    /// loudest is zeroed, and an inverse FFT follows. The array length must be a power of two.
    /// </summary>
    class FourierConverter
    {
        public static float[] Convert(float[] array)
        {
            var N = array.Length;
            // ar aliases the caller's array, so the frame passed in is overwritten in place by
            // both FFT passes.
            float[] ar = array;
            float[] ai = new float[N];

            float theta = (Mathf.PI * 2.0f) / N;

            // The forward and inverse calls differ only in the sign of theta.
            FFT(N, -theta, ref ar, ref ai);
            float[] powers = new float[N];
            for (int i = 0; i < N; i++)
            {
                powers[i] = Mathf.Sqrt(ar[i] * ar[i] + ai[i] * ai[i]);
            }

            // Ties keep the lowest index, because GetMaxIndex replaces the current maximum only on
            // a strictly greater value.
            var maxIndex = GetMaxIndex(powers);

            for (int i = 0; i < N; i++)
            {
                if (i == maxIndex)
                    continue;
                ar[i] = 0;
                ai[i] = 0;
            }

            // The inverse pass starts from a fresh zero imaginary array. Only the kept bin's real
            // part is transformed, so the result is a single cosine at that bin's frequency.
            var imaginary = new float[N];
            FFT(N, theta, ref ar, ref imaginary);
            for (int i = 0; i < N; i++)
            {
                // Every output sample is scaled by a fixed 1/100, whatever N is.
                ar[i] = ar[i] / 100;
            }

            return ar;
        }

        static int GetMaxIndex(float[] array)
        {
            // An empty array returns 0. Otherwise the result is the first index of the largest
            // value.
            var max_index = 0;

            for (int i = 0; i < array.Length; i++)
            {
                if (array[max_index] < array[i])
                {
                    max_index = i;
                }
            }

            return max_index;
        }

        /// <summary>
        /// Works in place. Inputs are first reordered by bit-reversed index, then log2(n) passes of
        /// butterflies run. In a pass of half-size mx, each block of m = 2·mx elements shares one
        /// twiddle angle theta·k. n must be a power of two, or the index arithmetic breaks.
        /// </summary>
        static void FFT(int n, float theta, ref float[] ar, ref float[] ai)
        {
            int m, j, mh, mx, k;
            j = 0;
            for (int i = 1; i < n - 1; i++)
            {
                // j steps through the bit-reversed counter: flipping bits from the top one clears
                // the carried ones. For n = 8, this swaps 1↔4 and 3↔6. The loop stops before n−1,
                // which maps to itself.
                for (mh = n >> 1; mh > (j = j ^ mh);) mh >>= 1;
                if (i < j)
                {
                    float tempr = ar[i];
                    float tempi = ai[i];
                    ar[i] = ar[j];
                    ai[i] = ai[j];
                    ar[j] = tempr;
                    ai[j] = tempi;
                }
            }
            // m doubles each pass (2, 4, … n), so there are log2(n) passes.
            for (mx = 1; (m = mx << 1) <= n; mx = m)
            {
                k = 0;
                j = 0;
                while (j < n)
                {
                    float wr = Mathf.Cos(theta * k), wi = Mathf.Sin(theta * k);
                    // k advances as a bit-reversed counter over n/4. Each successive block
                    // therefore gets its twiddle angle in bit-reversed order, matching the
                    // reordered inputs.
                    for (mh = n >> 2; mh > (k = k ^ mh);) mh >>= 1;
                    for (int i = j; i < mx + j; i++)
                    {
                        mh = i + mx;
                        // This is a butterfly: the upper slot keeps the sum, and the lower slot
                        // keeps the difference rotated by the twiddle (wr, wi).
                        float tempr = ar[i] - ar[mh], tempi = ai[i] - ai[mh];
                        ar[i] += ar[mh];
                        ai[i] += ai[mh];
                        ar[mh] = wr * tempr - wi * tempi;
                        ai[mh] = wr * tempi + wi * tempr;
                    }
                    j = j + m;
                }
            }
        }
    }
}
