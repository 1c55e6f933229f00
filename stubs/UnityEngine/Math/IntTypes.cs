// Stand-in for the Unity engine (UnityEngine): integer vectors and ranges (Vector2Int, Vector3Int, RangeInt, RectInt, BoundsInt).
using System;

namespace UnityEngine;

/// <summary>
/// Integer vector, range, rect and box types with fields and constructors only, lacking Unity's
/// operators and helpers.
/// </summary>
[Serializable]
public struct Vector2Int {
    public int x, y;
    public Vector2Int(int x, int y) { this.x = x; this.y = y; }
}

[Serializable]
public struct Vector3Int {
    public int x, y, z;
    public Vector3Int(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }
}

[Serializable]
public struct RangeInt {
    public int start, length;
    public RangeInt(int start, int length) { this.start = start; this.length = length; }
    public int end => start + length;
}

[Serializable]
public struct RectInt {
    public int x, y, width, height;
    public RectInt(int x, int y, int width, int height) { this.x = x; this.y = y; this.width = width; this.height = height; }
}

[Serializable]
public struct BoundsInt {
    public Vector3Int position, size;
    public BoundsInt(Vector3Int position, Vector3Int size) { this.position = position; this.size = size; }
}
