/*
 * Adds an ORDER BY clause from column/direction pairs, each rendered as "column direction" and
 * joined by comma and newline. For example, ("score", "DESC") gives "score DESC".
 */
using System.Collections.Generic;

namespace Obtanix.Web.Sql {
	/// <summary>
	/// 並び替えをするクエリ
	/// </summary>
	public class OrderByQuery : Query {
		public OrderByQuery(Order order) : this(null, order) { }

		public OrderByQuery(IQuery prev, IEnumerable<KeyValuePair<string, string>> columnOrderPairs) : base(prev) {
			//	参照元がnullならば、空のListが代入される
			var pairs = new List<KeyValuePair<string, string>>(columnOrderPairs ?? new KeyValuePair<string, string>[0]);
			// Null or empty pairs leave orderSetList null, which Value turns into no clause.
			if (pairs.Count == 0) return;
			orderSetList = new List<string>();
			foreach (var pair in pairs) {
				orderSetList.Add(pair.Key.ConcatWithSpace(pair.Value));
			}
		}

		protected override string Value {
			get {
				if (orderSetList == null) return string.Empty;

				return "ORDER BY".ConcatWithNewLine(orderSetList.ConcatWithSeparator(",\n").Indent(SQLFormat.IndentCount));
			}
		}

		private List<string> orderSetList;
	}
}
