// Stand-in for the Unity engine (UnityEngine): AssetBundle and AssetBundleRequest. A bundle is the stand-in's own
// text format, a UTF-8 JSON file {"assets":[{"name":"Architectures","type":"TextAsset","text":"..."},{"name":"p1",
// "type":"Texture2D","width":640,"height":480},{"name":"Route","type":"GameObject",...},{"name":"Kappa",
// "type":"AnimatorController",...}]}. A GameObject asset is a prefab: optional "id", "active", "tag", "layer",
// local "position"/"rotation" (Euler)/"scale", "components":[{"type":"<full type name>","fields":{...}}] and
// "children" of the same shape; a field value is a number, bool, string, [x,y(,z(,w))] vector/Euler/color, an
// array (array or List), {"ref":"<id or object name in the prefab>"} or {"asset":"<asset of the bundle>"}. An
// AnimatorController has "states":[{"name","length"}] (the first is the default), "transitions":[{"from","to",
// "bool","value"} or {"from","to","exitTime":true}] and "behaviours":["<StateMachineBehaviour type name>"].
// A manifest bundle {"manifest":{"<bundle name>":"<hash>",...}} holds one AssetBundleManifest named
// "AssetBundleManifest". Asynchronous loads complete at the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine;

public class AssetBundle : Object {
    readonly List<Object> assets = new List<Object>();

    AssetBundle() { }

    // Reads a bundle file; logs an error and gives null when it is not one.
    internal static AssetBundle Parse(string url, byte[] data) {
        try {
            var bundle = new AssetBundle { name = url };
            using (JsonDocument doc = JsonDocument.Parse(data)) {
                JsonElement root = doc.RootElement;
                if (root.TryGetProperty("manifest", out JsonElement manifest)) {
                    var hashes = manifest.EnumerateObject().ToDictionary(p => p.Name, p => Hash128.Parse(p.Value.GetString()));
                    bundle.assets.Add(new AssetBundleManifest(hashes) { name = "AssetBundleManifest" });
                }
                if (root.TryGetProperty("assets", out JsonElement list)) {
                    var reader = new PrefabReader(n => bundle.Find(n, typeof(Object)));
                    foreach (JsonElement a in list.EnumerateArray()) bundle.assets.Add(CreateAsset(a, reader));
                    reader.ResolveAssets();
                }
            }
            return bundle;
        } catch (Exception ex) when (ex is JsonException || ex is InvalidOperationException || ex is KeyNotFoundException || ex is ArgumentException || ex is InvalidCastException || ex is FormatException) {
            Debug.LogError("Failed to read AssetBundle '" + url + "': " + ex.Message);
            return null;
        }
    }

    static Object CreateAsset(JsonElement a, PrefabReader reader) {
        string assetName = a.GetProperty("name").GetString();
        Object asset;
        switch (a.GetProperty("type").GetString()) {
            case "GameObject":
                asset = reader.ReadPrefab(a);
                break;
            case "AnimatorController":
                asset = PrefabReader.ReadController(a);
                break;
            case "TextAsset":
                asset = new TextAsset(a.GetProperty("text").GetString());
                break;
            case "Texture2D":
                asset = new Texture2D(a.GetProperty("width").GetInt32(), a.GetProperty("height").GetInt32());
                break;
            default:
                throw new InvalidOperationException("unknown asset type " + a.GetProperty("type"));
        }
        asset.name = assetName;
        return asset;
    }

    IEnumerable<Object> Find(string assetName, Type type) {
        return assets.Where(a => a && type.IsInstanceOfType(a) && (assetName == null || string.Equals(a.name, assetName, StringComparison.OrdinalIgnoreCase)));
    }

    public string[] GetAllAssetNames() => assets.Select(a => a.name).ToArray();

    public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
    public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));
    public Object LoadAsset(string name, Type type) => Find(name, type).FirstOrDefault();

    public AssetBundleRequest LoadAssetAsync(string name) => LoadAssetAsync(name, typeof(Object));
    public AssetBundleRequest LoadAssetAsync<T>(string name) => LoadAssetAsync(name, typeof(T));
    public AssetBundleRequest LoadAssetAsync(string name, Type type) => new AssetBundleRequest(Find(name, type).Take(1).ToArray());

    public AssetBundleRequest LoadAllAssetsAsync() => LoadAllAssetsAsync(typeof(Object));
    public AssetBundleRequest LoadAllAssetsAsync<T>() => LoadAllAssetsAsync(typeof(T));
    public AssetBundleRequest LoadAllAssetsAsync(Type type) => new AssetBundleRequest(Find(null, type).ToArray());

    // The bundle compares equal to null afterwards; with true its loaded assets are destroyed too.
    public void Unload(bool unloadAllLoadedObjects) {
        if (unloadAllLoadedObjects) assets.ForEach(EngineLoop.DestroyNow);
        EngineLoop.DestroyNow(this);
    }
}

public class AssetBundleRequest : AsyncOperation {
    readonly Object[] found;

    internal AssetBundleRequest(Object[] found) {
        this.found = found;
        MainThreadContext.Instance.Post(_ => Complete(), null);
    }

    public Object asset => isDone ? found.FirstOrDefault() : null;
    public Object[] allAssets => isDone ? found : new Object[0];
}
