/*
 * Re-exposes the singleton instance under a protected name for subclasses' static members.
 */
namespace Obtanix {
	/// <summary>
	/// インスタンスを静的メンバーの内側からだけ使うシングルトン
	/// </summary>
	public class InternalSingletonBehaviour<T> : SingletonBehaviour<T> {
		protected static T InternalInstance {
			get { return Instance; }
		}
	}
}
