// Stand-in for the Unity engine (UnityEngine): Texture, Texture2D and Sprite, which carry only their sizes (no pixels).
namespace UnityEngine;

public class Texture : Object {
    public virtual int width { get; set; }
    public virtual int height { get; set; }
}

public class Texture2D : Texture {
    public Texture2D(int width, int height) {
        this.width = width;
        this.height = height;
    }
}

public class Sprite : Object {
    public Texture2D texture { get; private set; }
    public Rect rect { get; private set; }
    // In pixels from the rect's bottom-left corner.
    public Vector2 pivot { get; private set; }
    // In world units (100 pixels a unit), centred on the pivot.
    public Bounds bounds => new Bounds((rect.size / 2f - pivot) / 100f, rect.size / 100f);

    // pivot is relative to the rect (0..1).
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
        return new Sprite { texture = texture, rect = rect, pivot = pivot * rect.size };
    }
}
