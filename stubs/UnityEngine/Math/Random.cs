// Stand-in for the Unity engine (UnityEngine): Random, a seedable generator.
using System;

namespace UnityEngine;

public static class Random {
    static System.Random rng = new System.Random();

    public static void InitState(int seed) { rng = new System.Random(seed); }

    public static float value => (float)rng.NextDouble();

    // Inclusive of both ends for floats, exclusive of max for ints (as in Unity).
    public static float Range(float min, float max) => min + (max - min) * (float)rng.NextDouble();
    public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
}
