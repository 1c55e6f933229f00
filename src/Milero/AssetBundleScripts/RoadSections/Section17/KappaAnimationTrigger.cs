/*
 * Starts the KappaAnimation when this object's renderer becomes visible to a camera; Animate
 * ignores calls while already running.
 */
namespace Obtanix.Milero.AssetBundleScripts.RoadSections.Section17 {
  using UnityEngine;

  /// <summary>
  /// このコンポーネントがアタッチされているオブジェクトが
  /// カメラを横切った時にKappaAnimationを実行させる。
  /// </summary>
  [RequireComponent(typeof(MeshRenderer))]
  public class KappaAnimationTrigger : MonoBehaviour {
    [SerializeField]
    KappaAnimation anim;

    void OnBecameVisible() {
      anim.Animate();
    }
  }
}
