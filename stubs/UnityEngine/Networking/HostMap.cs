// Stand-in for the Unity engine (UnityEngine): the host map. Environment variable UNITY_HOST_MAP =
// "prefix=replacement;prefix2=replacement2" rewrites URL prefixes before any request, so runs reach only this machine.
using System;

namespace UnityEngine.Networking;

internal static class HostMap {
    internal static string Rewrite(string url) {
        string map = Environment.GetEnvironmentVariable("UNITY_HOST_MAP");
        if (string.IsNullOrEmpty(map) || url == null) return url;
        foreach (string entry in map.Split(';')) {
            int eq = entry.IndexOf('=');
            if (eq <= 0) continue;
            string prefix = entry.Substring(0, eq).Trim();
            if (url.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) {
                return entry.Substring(eq + 1).Trim() + url.Substring(prefix.Length);
            }
        }
        return url;
    }
}
