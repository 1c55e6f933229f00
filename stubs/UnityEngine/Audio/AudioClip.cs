// Stand-in for the Unity engine (UnityEngine): AudioClip, keeping its samples (channels interleaved) in memory.
// A clip created with a PCM reader is filled through it at once, or, when streamed, read through it on each GetData.
namespace UnityEngine;

public sealed class AudioClip : Object {
    public delegate void PCMReaderCallback(float[] data);
    public delegate void PCMSetPositionCallback(int position);

    float[] data;
    PCMReaderCallback reader;
    PCMSetPositionCallback setPosition;

    AudioClip() { }

    public int samples { get; private set; }
    public int channels { get; private set; }
    public int frequency { get; private set; }
    public float length => (float)samples / frequency;

    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
        return Create(name, lengthSamples, channels, frequency, stream, null, null);
    }

    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback) {
        return Create(name, lengthSamples, channels, frequency, stream, pcmreadercallback, null);
    }

    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream,
        PCMReaderCallback pcmreadercallback, PCMSetPositionCallback pcmsetpositioncallback) {
        var clip = new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        clip.data = new float[lengthSamples * channels];
        if (stream) {
            clip.reader = pcmreadercallback;
            clip.setPosition = pcmsetpositioncallback;
        } else if (pcmreadercallback != null) {
            pcmsetpositioncallback?.Invoke(0);
            pcmreadercallback(clip.data);
        }
        return clip;
    }

    // offsetSamples counts sample frames; a read or write past the end wraps to the start of the clip.
    public bool GetData(float[] data, int offsetSamples) {
        if (reader != null) {
            setPosition?.Invoke(offsetSamples);
            reader(data);
            return true;
        }
        if (this.data.Length == 0) return false;
        for (int i = 0; i < data.Length; i++) data[i] = this.data[(offsetSamples * channels + i) % this.data.Length];
        return true;
    }

    public bool SetData(float[] data, int offsetSamples) {
        if (reader != null || this.data.Length == 0) return false;
        for (int i = 0; i < data.Length; i++) this.data[(offsetSamples * channels + i) % this.data.Length] = data[i];
        return true;
    }
}
