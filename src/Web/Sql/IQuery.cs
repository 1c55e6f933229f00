/*
 * Empty marker interface on which the SQL clause extension methods chain.
 */
namespace Obtanix.Web.Sql {
	public interface IQuery {
	}
}
