/*
 * Empty component; adding it in the editor also adds a RouteNodeGroup.
 */
namespace Obtanix.Milero.AssetBundleScripts.Routing {
  using UnityEngine;

  [RequireComponent(typeof(RouteNodeGroup))]
  public class RouteNodeGroupEditorDrawer : MonoBehaviour {
  }
}
