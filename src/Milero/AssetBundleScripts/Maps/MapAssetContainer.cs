/*
 * Holds serialized map bounds on the map asset root, with centre and size in world x-z. They are
 * exposed read-only along with a derived rectangle.
 */
namespace Obtanix.Milero.AssetBundleScripts.Maps {
  using UnityEngine;

  /// <summary>
  /// 地図アセットのルート。地図の中心と大きさを、ワールドのxとzで持つ。
  /// </summary>
  public class MapAssetContainer : MonoBehaviour {
    [SerializeField]
    Vector2 position;

    [SerializeField]
    Vector2 size;

    /// <summary>
    /// 地図の中心。yはワールドのz。
    /// </summary>
    public Vector2 Position {
      get {
        return position;
      }
    }

    public Vector2 Size {
      get {
        return size;
      }
    }

    /// <summary>
    /// 地図が覆う範囲。yはワールドのz。
    /// </summary>
    public Rect Rect {
      get {
        // The corner is the centre minus half the size. Centre (100,50) with size (40,20) covers x
        // 80..120 and y (world z) 40..60.
        return new Rect(position - size / 2f, size);
      }
    }
  }
}
