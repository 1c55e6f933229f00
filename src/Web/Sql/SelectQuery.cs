/*
 * Starts a query chain with no previous clause, rendering SELECT followed by the columns joined by
 * comma and newline. Passing no columns gives "SELECT" and "NULL" on two lines.
 */
using System.Collections.Generic;

namespace Obtanix.Web.Sql {
	/// <summary>
	/// 最初に撃つクエリ
	/// </summary>
	public class SelectQuery : Query {
		public SelectQuery(params string[] columns) : base(null) {
			//カラムの指定がなければSELECT NULL とする。
			if (columns == null || columns.Length == 0) columns = new[] { "NULL" };
			columnList = new List<string>(columns);
		}

		protected override string Value {
			get { return "SELECT".ConcatWithNewLine(columnList.ConcatWithSeparator(",\n").Indent(SQLFormat.IndentCount)); }
		}

		private List<string> columnList;
	}
}
