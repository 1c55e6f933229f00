/*
 * Builds an entity from one DataRow by calling the subclass's OnInitialize from the base
 * constructor, so it runs before the subclass's constructor body.
 */
namespace Obtanix.Web.SqlClient {
	/// <summary>
	/// 一行から作るエンティティの基底
	/// </summary>
	public abstract class EntityBase<T> {
		protected EntityBase(DataRow row) {
			OnInitialize(row);
		}

		protected abstract void OnInitialize(DataRow row);
	}
}
