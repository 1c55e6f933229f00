// Stand-in for the Unity engine (UnityEngine): TextAsset and Resources (nothing is kept to free: UnloadUnusedAssets
// completes at the next frame).
using System.Text;

namespace UnityEngine;

public class TextAsset : Object {
    public TextAsset(string text) { this.text = text ?? ""; }

    public string text { get; }
    public byte[] bytes => Encoding.UTF8.GetBytes(text);
}

public static class Resources {
    public static AsyncOperation UnloadUnusedAssets() {
        var op = new AsyncOperation();
        MainThreadContext.Instance.Post(_ => op.Complete(), null);
        return op;
    }
}
