// Stand-in for the Unity engine (UnityEngine): AudioSource. Nothing is heard: Play and PlayOneShot pull the clip's samples
// (a streamed clip through its reader) and play them on with Time; GetOutputData gives the samples playing now.
using System;

namespace UnityEngine;

public sealed class AudioSource : Behaviour {
    float[] playing;
    int playingChannels, playingFrequency;
    float startTime;

    public AudioClip clip { get; set; }
    public float volume { get; set; } = 1f;
    public bool loop { get; set; }
    public float time => playing == null ? 0f : Time.time - startTime;
    public bool isPlaying => playing != null && (loop || time < (float)playing.Length / playingChannels / playingFrequency);

    public void Play() { Pull(clip, volume); }
    public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
    public void PlayOneShot(AudioClip clip, float volumeScale) { Pull(clip, volume * volumeScale); }
    public void Stop() { playing = null; }

    void Pull(AudioClip source, float gain) {
        if (source == null || source.samples == 0) return;
        var samples = new float[source.samples * source.channels];
        source.GetData(samples, 0);
        for (int i = 0; i < samples.Length; i++) samples[i] *= gain;
        playing = samples;
        playingChannels = source.channels;
        playingFrequency = source.frequency;
        startTime = Time.time;
    }

    // The last samples.Length samples of the channel up to the play position (zeros where nothing plays).
    public void GetOutputData(float[] samples, int channel) {
        Array.Clear(samples, 0, samples.Length);
        if (!isPlaying) return;
        int frames = playing.Length / playingChannels;
        int end = (int)(time * playingFrequency);
        for (int i = 0; i < samples.Length; i++) {
            int frame = end - samples.Length + i;
            if (frame >= 0 && (loop || frame < frames)) samples[i] = playing[frame % frames * playingChannels + channel];
        }
    }
}
