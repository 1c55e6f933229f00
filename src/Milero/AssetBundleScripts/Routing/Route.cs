/*
 * Collects every RouteNodeGroup under this object, inactive ones included, and caches the array
 * until Refresh. It answers flattened node lists and nearest-point queries across all groups.
 */
namespace Obtanix.Milero.AssetBundleScripts.Routing {
  using System.Collections.Generic;
  using System.Linq;
  using UnityEngine;

  public class Route : MonoBehaviour {
    RouteNodeGroup[] _nodeGroups;

    public IEnumerable<RouteNodeGroup> NodeGroups {
      get {
        return _nodeGroups ?? (_nodeGroups = transform.GetComponentsInChildren<RouteNodeGroup>(true));
      }
    }

    public IEnumerable<RouteNode> Nodes {
      get {
        return NodeGroups.SelectMany(x => x.Nodes).ToArray();
      }
    }

    public void Refresh() {
      _nodeGroups = null;
      // A group's InvalidOperationException is swallowed so the rest still refresh; a group whose
      // validation failed keeps it in LastException, checked below.
      foreach (var nodeGroup in NodeGroups) {
        try {
          nodeGroup.Refresh();
        }
        catch (System.InvalidOperationException) {
          // とりあえず抑制
        }
      }

      if (NodeGroups.Any(x => x.HasError)) {
        // エラー
        throw new System.InvalidOperationException("相互参照はできません");
      }
    }

    public Vector3 GetClosestPoint(Vector3 point) {
      // Takes each group's nearest point, then picks the one closest to point by comparing
      // distances.
      return NodeGroups.Select(x => x.GetClosestPoint(point)).Min((x1, x2) => {
        var d1 = Vector3.Distance(x1, point); 
        var d2 = Vector3.Distance(x2, point); 
        return d1.CompareTo(d2);
      });
    }
  }
}
