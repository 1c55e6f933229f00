/*
 * Raises PlayerEntered when a collider tagged "Player" touches the watched target's trigger. It
 * passes this component so listeners can read RoadSectionId. Start subscribes to the target's
 * enter, stay and exit trigger events. The entered flag lets enter or stay report a contact once,
 * until an exit clears it.
 */
namespace Obtanix.Milero.AssetBundleScripts.RoadSections {
  using UnityEngine;
  using UniRx;
  using UniRx.Triggers;

  public class RoadSectionTransferTrigger : MonoBehaviour {
    /// <summary>
    /// 移動先のRoadSectionのインデックス
    /// </summary>
    [Range(1, 53)]
    [SerializeField]
    int roadSectionId;

    /// <summary>
    /// 監視対象オブジェクト。
    /// 通常、プレイヤーの一部で他のコライダにヒットしないもの。
    /// </summary>
    [SerializeField]
    GameObject target;
    
    /// <summary>
    /// Set for any collider, tagged or not, so after a non-player contact the player is not
    /// reported until some exit resets it.
    /// </summary>
    bool entered;

    /// <summary>
    /// プレイヤーが進入したことを通知する。
    /// </summary>
    public readonly Subject<RoadSectionTransferTrigger> PlayerEntered = new Subject<RoadSectionTransferTrigger>();

    /// <summary>
    /// 移動先のRoadSectionのインデックスを取得する。
    /// </summary>
    public int RoadSectionId {
      get {
        return roadSectionId;
      }
    }

    void Start() {
      // AddTo(this) ends each subscription when this component is destroyed.
      target.OnTriggerEnterAsObservable().Subscribe(OnTargetTriggerEnter).AddTo(this);
      target.OnTriggerStayAsObservable().Subscribe(OnTargetTriggerStay).AddTo(this);
      target.OnTriggerExitAsObservable().Subscribe(OnTargetTriggerExit).AddTo(this);
    }

    void OnTargetTriggerEnter(Collider collider) {
      if (entered)return;
      OnEntered(collider);
    }

    void OnTargetTriggerStay(Collider collider) {
      if (entered)return;
      OnEntered(collider);
    }

    void OnTargetTriggerExit(Collider collider) {
      entered = false;
    }

    void OnEntered(Collider collider) {
      entered = true;

      if (collider.gameObject.tag == "Player") {
        PlayerEntered.OnNext(this);
      }
    }
  }
}
