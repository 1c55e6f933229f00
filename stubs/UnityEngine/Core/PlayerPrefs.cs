// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in a JSON file under EngineLoop.DataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine;

/// <summary>
/// Keeps preferences as type-tagged pairs in one JSON file under EngineLoop.DataPath, and reloads
/// that file when the path changes, where Unity uses its own per-platform store. Unity writes to
/// disk on Save or at quit, but here every set, DeleteKey or DeleteAll rewrites the whole file at
/// once.
/// </summary>
public static class PlayerPrefs {
    static readonly object gate = new object();
    static Dictionary<string, string[]> values;
    static string loadedFrom;

    static string FilePath => Path.Combine(EngineLoop.DataPath, "PlayerPrefs.json");

    // Each entry is [type, value] with type "int", "float" or "string".
    static Dictionary<string, string[]> Values {
        get {
            if (values == null || loadedFrom != FilePath) {
                loadedFrom = FilePath;
                values = File.Exists(loadedFrom)
                    ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(loadedFrom))
                    : new Dictionary<string, string[]>();
            }
            return values;
        }
    }

    static string Get(string key, string type) {
        lock (gate) {
            return Values.TryGetValue(key, out string[] v) && v[0] == type ? v[1] : null;
        }
    }

    static void Set(string key, string type, string value) {
        lock (gate) {
            Values[key] = new[] { type, value };
            Save();
        }
    }

    public static int GetInt(string key) => GetInt(key, 0);
    public static int GetInt(string key, int defaultValue) {
        string v = Get(key, "int");
        return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
    }

    public static float GetFloat(string key) => GetFloat(key, 0f);
    public static float GetFloat(string key, float defaultValue) {
        string v = Get(key, "float");
        return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
    }

    public static string GetString(string key) => GetString(key, "");
    public static string GetString(string key, string defaultValue) => Get(key, "string") ?? defaultValue;

    public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
    public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }
    public static void SetString(string key, string value) { Set(key, "string", value ?? ""); }

    public static bool HasKey(string key) {
        lock (gate) return Values.ContainsKey(key);
    }

    public static void DeleteKey(string key) {
        lock (gate) {
            if (Values.Remove(key)) Save();
        }
    }

    public static void DeleteAll() {
        lock (gate) {
            Values.Clear();
            Save();
        }
    }

    public static void Save() {
        lock (gate) {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            // Written beside it and moved over it, so a process that dies meanwhile leaves the old file whole.
            File.WriteAllText(FilePath + ".tmp", JsonSerializer.Serialize(Values));
            File.Move(FilePath + ".tmp", FilePath, true);
        }
    }
}
