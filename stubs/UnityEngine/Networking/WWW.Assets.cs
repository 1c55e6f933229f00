// Stand-in for the Unity engine (UnityEngine): WWW's asset parts. assetBundle reads the downloaded bytes in the
// stand-in's bundle format (see AssetBundle); texture takes a PNG's size (an 8x8 texture for other data).
namespace UnityEngine;

public partial class WWW {
    AssetBundle bundle;

    // Nothing is cached: both download the bundle every time.
    public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc = 0) => new WWW(url);
    public static WWW LoadFromCacheOrDownload(string url, int version, uint crc = 0) => new WWW(url);

    public AssetBundle assetBundle {
        get {
            if (bundle is null && isDone && error == null) bundle = AssetBundle.Parse(url, bytes);
            return bundle;
        }
    }

    public Texture2D texture {
        get {
            byte[] b = bytes;
            bool png = b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
            return png ? new Texture2D(BigEndian(b, 16), BigEndian(b, 20)) : new Texture2D(8, 8);
        }
    }

    static int BigEndian(byte[] b, int at) => b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
}
