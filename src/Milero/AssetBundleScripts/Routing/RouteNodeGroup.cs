/*
 * Builds an ordered polyline from this object's RouteNode children and can join its first and last
 * nodes to nodes of other groups. Nodes and connections are built lazily. Refresh drops the old
 * nodes' links, re-collects the children, validates and links the ends, then rebuilds the segment
 * list used by GetLines, ForEachLines and GetClosestPoint. A failed validation is kept in
 * LastException, which Route reads through HasError. In edit mode, Update refreshes whenever the
 * child count differs from the node count.
 */
namespace Obtanix.Milero.AssetBundleScripts.Routing {
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using UnityEngine;

  [ExecuteInEditMode]
  public class RouteNodeGroup : MonoBehaviour {
    [SerializeField]
    bool connectFirstNode = false;
    [SerializeField]
    bool connectLastNode = false;
    [SerializeField]
    RouteNode firstNodeConnectionTarget;
    [SerializeField]
    RouteNode lastNodeConnectionTarget;

    RouteNode[] _nodes;
    NodeConnection[] _nodeConnection;

    public IEnumerable<RouteNode> Nodes {
      get {
        if (_nodes == null) {
          RefreshNodes();
        }
        return _nodes;
      }
    }

    IEnumerable<NodeConnection> NodeConnections {
      get {
        if (_nodeConnection == null) {
          RefreshNodeConnections();
        }
        return _nodeConnection;
      }
    }

    public RouteNode FirstNodeConnectionTarget {
      get {
        return firstNodeConnectionTarget;
      }
    }

    public RouteNode LastNodeConnectionTarget {
      get {
        return lastNodeConnectionTarget;
      }
    }

    public bool HasFirstNodeConnected {
      get {
        return connectFirstNode && firstNodeConnectionTarget != null;
      }
    }

    public bool HasLastNodeConnected {
      get {
        return connectLastNode && lastNodeConnectionTarget != null;
      }
    }

    public Exception LastException {
      get;
      private set;
    }

    public bool HasError {
      get {
        return LastException != null;
      }
    }

    public void Refresh() {
      RefreshNodes();
      RefreshNodeConnections();
    }

    void RefreshNodeConnections() {
      _nodeConnection = BuildConnection().ToArray();
    }

    void RefreshNodes() {
      if (_nodes != null) {
        foreach (var node in _nodes) {
          node.Refresh();
        }
      }

      // Without an includeInactive argument only active RouteNode components are collected.
      _nodes = transform.GetComponentsInChildren<RouteNode>();

      Connect();
    }

    /// <summary>
    /// Yields directed pairs: with nodes A, B, C and both ends enabled the list is (first target,
    /// A), (A, B), (B, C), (C, last target); C has no successor, so its null pair is filtered out.
    /// </summary>
    IList<NodeConnection> BuildConnection() {
      var connection = new List<NodeConnection>();
      if (HasFirstNodeConnected) {
        connection.Add(
          new NodeConnection() {
            Node = FirstNodeConnectionTarget,
            NextNode = Nodes.First()
          });
      }
      connection.AddRange(
        Nodes.Select((node, i) => {
          var info = new NodeConnection();
          info.Node = node;
          info.NextNode = Nodes.ElementAtOrDefault(i + 1);
          return info;
        }).Where(x => x.NextNode != null));

      if (HasLastNodeConnected) {
        connection.Add(
          new NodeConnection() {
            Node = Nodes.Last(),
            NextNode = LastNodeConnectionTarget,
          });
      }

      return connection;
    }

    public void ValidateConnection() {
      try {
        if (HasFirstNodeConnected) {
          // The first-end check puts this group first; the last-end check swaps roles so the other
          // group is first.
          ValidateConnection(this, firstNodeConnectionTarget.Route);
        }

        if (HasLastNodeConnected) {
          ValidateConnection(lastNodeConnectionTarget.Route, this);
        }
      }
      catch (InvalidOperationException ex) {
        LastException = ex;
        throw;
      }
      // Reached only if no check threw, so a successful validation clears the previous error.
      LastException = null;
    }

    static void ValidateConnection(RouteNodeGroup routeGroup1, RouteNodeGroup routeGroup2) {
      // 経路が未設定の場合は検査不要
      if (routeGroup1.Nodes.Count() == 0 && routeGroup2.Nodes.Count() == 0) return;

      // ノード1の最初とノード2の最後を検査
      if (!routeGroup1.HasFirstNodeConnected || !routeGroup2.HasLastNodeConnected) {
        return;
      }

      // Throws when two groups link to each other's ends both ways: group1's first node is
      // group2's last target and group2's last node is group1's first target.
      if (routeGroup1.Nodes.First() == routeGroup2.lastNodeConnectionTarget &&
        routeGroup2.Nodes.Last() == routeGroup1.firstNodeConnectionTarget) {
        throw new InvalidOperationException("相互参照はできません");
      }
    }

    void Connect() {
        // 経路が未設定の場合は検査不要
        if (Nodes.Count() == 0) return;

        // A throw here leaves both ends unlinked and propagates to whoever triggered the node
        // rebuild.
        ValidateConnection();
      
        if (HasFirstNodeConnected) {
          Nodes.First().Connect(firstNodeConnectionTarget);
        }
        if (HasLastNodeConnected) {
          Nodes.Last().Connect(lastNodeConnectionTarget);
        }
      }

    class NodeConnection {
      public RouteNode Node {
        get;
        set;
      }
      public RouteNode NextNode {
        get;
        set;
      }
    }

    void Update() {
      // 参照を保持していないノードを削除した場合、アンティーキングがかかり、
      // RouteNodeがnullになる可能性がある
      // それを防ぐために、子要素の要素数が変更された場合は、
      // 子要素すべて再取得する
      if (Nodes.Count() != transform.childCount) {
        Refresh();
      }
    }


    public Line3[] GetLines() {
      return GetLinesOptimized().ToArray();
    }

    public IEnumerable<Line3> GetLinesOptimized() {
      // Positions are read each time the sequence is enumerated, while the connection list stays
      // cached until the next Refresh.
      return NodeConnections.Select(x => new Line3(x.Node.transform.position, x.NextNode.transform.position));
    }

    public void ForEachLines(Action<Line3> action) {
      if (action == null) throw new ArgumentNullException("action");
      foreach (var line in GetLinesOptimized()) {
        action.Invoke(line);
      }
    }

    public Vector3 GetClosestPoint(Vector3 point) {
      return GetLinesOptimized().Select(x => x.GetClosestPoint(point))
        .Min((x1, x2) => {
          var d1 = Vector3.Distance(x1, point);
          var d2 = Vector3.Distance(x2, point);
          return d1.CompareTo(d2);
        });
    }
  }
}
