using System.Collections.Generic;

namespace Obtanix.Web.Sql {
	/// <summary>
	/// 並び替えをするクエリ
	/// </summary>
	public class OrderByQuery : Query {
		public OrderByQuery(Order order) : this(null, order) { }

		public OrderByQuery(IQuery c, IEnumerable<KeyValuePair<string, string>> columnOrderPairs) : base(c) {
			//	参照元がnullならば、空のListが代入される
			var pair = new List<KeyValuePair<string, string>>(columnOrderPairs ?? new KeyValuePair<string, string>[0]);
			if (pair.Count == 0) return;
			orderSetList = new List<string>();
			foreach (var p in pair) {
				orderSetList.Add(p.Key.ConcatWithSpace(p.Value));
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
