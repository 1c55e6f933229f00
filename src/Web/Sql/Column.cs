/*
 * A table-qualified column that renders, and implicitly converts, to "table.name". For example,
 * table "users" and name "id" give "users.id".
 */
using Obtanix.Web.Sql.Predicates;
using UniLinq;

namespace Obtanix.Web.Sql {
	public class Column {
		private string tableName;
		private string name;

		public Column(string tableName, string name) {
			this.tableName = tableName;
			this.name = name;
		}

		public string Name {
			get { return name; }
		}

		public override string ToString() {
			return string.Format("{0}.{1}", tableName, name);
		}

		public static implicit operator string(Column obj) { return obj.ToString(); }
	}
}
