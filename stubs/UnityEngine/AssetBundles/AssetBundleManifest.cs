// Stand-in for the Unity engine (UnityEngine): AssetBundleManifest (bundle names and hashes of a manifest bundle),
// Hash128 and Caching. Nothing is cached on disk: LoadFromCacheOrDownload always downloads.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine;

public class AssetBundleManifest : Object {
    readonly Dictionary<string, Hash128> hashes;

    internal AssetBundleManifest(Dictionary<string, Hash128> hashes) { this.hashes = hashes; }

    public string[] GetAllAssetBundles() => hashes.Keys.ToArray();

    // An invalid (all zero) hash for a bundle the manifest lacks.
    public Hash128 GetAssetBundleHash(string assetBundleName) {
        return hashes.TryGetValue(assetBundleName, out Hash128 h) ? h : default(Hash128);
    }
}

public struct Hash128 : IEquatable<Hash128> {
    readonly ulong high, low;

    Hash128(ulong high, ulong low) { this.high = high; this.low = low; }

    public bool isValid => high != 0 || low != 0;

    // Up to 32 hex digits; anything unreadable gives an invalid hash.
    public static Hash128 Parse(string hashString) {
        string s = (hashString ?? "").Trim().PadRight(32, '0');
        if (s.Length > 32) s = s.Substring(0, 32);
        bool ok = ulong.TryParse(s.Substring(0, 16), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ulong h)
            & ulong.TryParse(s.Substring(16), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ulong l);
        return ok ? new Hash128(h, l) : default(Hash128);
    }

    public override string ToString() => high.ToString("x16") + low.ToString("x16");
    public bool Equals(Hash128 other) => high == other.high && low == other.low;
    public override bool Equals(object other) => other is Hash128 h && Equals(h);
    public override int GetHashCode() => HashCode.Combine(high, low);
    public static bool operator ==(Hash128 a, Hash128 b) => a.Equals(b);
    public static bool operator !=(Hash128 a, Hash128 b) => !a.Equals(b);
}

public static class Caching {
    public static bool ready => true;

    public static bool CleanCache() => true;
}
