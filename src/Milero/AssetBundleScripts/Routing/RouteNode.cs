/*
 * Runs in edit mode as a route point whose links to other nodes are kept symmetric. Connect and
 * Disconnect update both nodes' dictionaries and throw if either side is not in the expected
 * state. The owning RouteNodeGroup is the parent's component, cached until Refresh. When the
 * node's sibling index changes, Update refreshes that group so its order and end links are
 * rebuilt.
 */
namespace Obtanix.Milero.AssetBundleScripts.Routing {
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using UnityEngine;

  [ExecuteInEditMode]
  public class RouteNode : MonoBehaviour {
    RouteNodeGroup route;
    int? prevSiblingIndex;

    /// <summary>
    /// Keyed by the other node's GetHashCode; each link is stored once in each of the two nodes.
    /// </summary>
    readonly Dictionary<int, RouteNode> connectedNodes = new Dictionary<int, RouteNode>();

    /// <summary>
    /// 接続しているノードを取得する。
    /// </summary>
    public IEnumerable<RouteNode> ConnectedNodes {
      get {
        return connectedNodes.Values;
      }
    }

    /// <summary>
    /// 最後のノードか。
    /// </summary>
    public bool IsLastNode {
      get {
        if (Route == null) return false;
        // Compares against the group's node array, so first and last follow that array's order.
        return Route.Nodes.Last() == this;
      }
    }

    /// <summary>
    /// 最初のノードか。
    /// </summary>
    public bool IsFirstNode {
      get {
        if (Route == null) return false;
        return Route.Nodes.First() == this;
      }
    }

    public RouteNodeGroup Route {
      get {
        if (route == null) {
          route = transform.parent.GetComponent<RouteNodeGroup>();
        }
        return route;
      }
    }

    public void Refresh() {
      // ToArray copies the values because each Disconnect removes entries from connectedNodes,
      // which would break a live enumeration.
      foreach (var node in connectedNodes.Values.ToArray()) {
        node.Disconnect(this);
      }
      connectedNodes.Clear();
      route = null;
    }

    public bool HasConnected(RouteNode other) {
      return connectedNodes.ContainsKey(other.GetHashCode()) || other.connectedNodes.ContainsKey(GetHashCode());
    }

    public void Connect(RouteNode other) {
      if (connectedNodes.ContainsKey(other.GetHashCode())) {
        throw new InvalidOperationException("Node has already connected.");
      }
      if (other.connectedNodes.ContainsKey(GetHashCode())) {
        throw new InvalidOperationException("Node has already connected.");
      }

      connectedNodes.Add(other.GetHashCode(), other);
      other.connectedNodes.Add(GetHashCode(), this);
    }

    public void Disconnect(RouteNode other) {
      if (!connectedNodes.ContainsKey(other.GetHashCode())) {
        throw new InvalidOperationException("Node still not connected.");
      }

      if (!other.connectedNodes.ContainsKey(GetHashCode())) {
        throw new InvalidOperationException("Node still not connected.");
      }

      connectedNodes.Remove(other.GetHashCode());
      other.connectedNodes.Remove(GetHashCode());
    }

    void Update() {
      if(prevSiblingIndex == null) {
        // The first Update only records the index, so no refresh happens on load.
        prevSiblingIndex = transform.GetSiblingIndex();
      }
      if (transform.GetSiblingIndex() != prevSiblingIndex.Value) {
        prevSiblingIndex = transform.GetSiblingIndex();
        Route.Refresh();
      }
    }
  }
}
