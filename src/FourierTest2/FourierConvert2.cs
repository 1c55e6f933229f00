/*
 * When G is pressed, the clip's samples are cut into 4096-sample frames and each frame is
 * Hanning-windowed. FourierConverter.Convert replaces each frame with the transform of its
 * magnitude spectrum. The frames are joined and played as a new one-channel 44100 Hz clip. Start
 * must run first to load data. OnAudioRead and OnAudioSetPosition share position to decide where
 * each read begins.
 */
using System.Linq;
using UnityEngine;

namespace Obtanix.FourierTest2
{
    public class FourierConvert2 : MonoBehaviour
    {
        [SerializeField] AudioClip clip;

        private float[] data;
        private int position;

        void Start()
        {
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
                // ConvertSplit copies each frame into a new array, so data itself is left
                // unchanged.
                var converted = ConvertSplit(this.data, 4096);

                // The clip's length equals the joined output, which is a whole number of
                // 4096-sample frames.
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
                audioSource.PlayOneShot(convertedClip);
                Debug.Log("fft completed");
            }
        }

        float[] ConvertSplit(float[] data, int div)
        {
            var aggregation = new System.Collections.Generic.List<float[]>();
            // Any remainder shorter than div is skipped. For example, 10000 samples give 2 frames
            // covering 8192 samples.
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

                frame = FourierConverter.Convert(frame);
                aggregation.Add(frame);
            }
            // aggregationに合成
            return aggregation.SelectMany(x => x).ToArray();
        }

        void OnAudioRead(float[] converted, float[] buffer)
        {
            for (var i = 0; i < buffer.Length; i++)
            {
                // Reads are taken back to back. With 1024-sample buffers, the third read (position
                // 2) copies indices 2048 to 3071.
                buffer[i] = converted[position * buffer.Length + i];
            }

            position++;
        }

        void OnAudioSetPosition(int newPosition)
        {
            // Replaces the counter that OnAudioRead turns into an array offset.
            this.position = newPosition;
        }

        /// <summary>
        /// Each sample is weighted by 0.5·(1 − cos(2πi/(length+1))). This is zero at the first
        /// sample and close to 1 mid-frame, which softens the frame edges.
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
    /// Runs two FFTs over one frame. The first finds the spectrum's magnitudes, and the second
    /// transforms those magnitudes. The input length must be a power of two.
    /// </summary>
    class FourierConverter
    {
        public static float[] Convert(float[] array)
        {
            var N = array.Length;
            // ar aliases the caller's frame, so the first FFT overwrites it in place.
            float[] ar = array;
            float[] ai = new float[N];

            float theta = (Mathf.PI * 2.0f) / N;

            FFT(N, theta, ref ar, ref ai);
            var magnitudes = new float[N];
            for (int i = 0; i < N; i++)
            {
                // Each magnitude is the length of a complex bin, √(re² + im²). The magnitudes are
                // never negative.
                magnitudes[i] = Mathf.Sqrt(ar[i] * ar[i] + ai[i] * ai[i]);
            }
            var imaginary = new float[N];
            // imaginary starts at zero, so the magnitudes go in as purely real input.
            FFT(N, -theta, ref magnitudes, ref imaginary);

            for (int i = 0; i < N; i++)
            {
                // The 2/N scale means that for N = 4096 every value is divided by 2048.
                magnitudes[i] *= (2.0f / N);
            }

            return magnitudes;
        }

        /// <summary>
        /// An in-place radix-2 FFT. Bit-reversal reordering comes first, then log2(n) butterfly
        /// passes. The sign of theta picks the direction of rotation.
        /// </summary>
        static void FFT(int n, float theta, ref float[] ar, ref float[] ai)
        {
            int m, j, mh, mx, k;
            j = 0;
            for (int i = 1; i < n - 1; i++)
            {
                // j is a bit-reversed counter. For n = 8, the loop swaps 1↔4 and 3↔6. The i < j
                // test keeps each pair from being swapped twice.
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
            for (mx = 1; (m = mx << 1) <= n; mx = m)
            {
                k = 0;
                j = 0;
                while (j < n)
                {
                    float wr = Mathf.Cos(theta * k), wi = Mathf.Sin(theta * k);
                    // k is updated after wr and wi are read, so the first block of every pass uses
                    // angle 0.
                    for (mh = n >> 2; mh > (k = k ^ mh);) mh >>= 1;
                    for (int i = j; i < mx + j; i++)
                    {
                        mh = i + mx;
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
