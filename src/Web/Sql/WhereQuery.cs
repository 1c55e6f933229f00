/*
 * Adds a WHERE clause with the condition indented below it. A null or empty condition renders
 * nothing, so the query prints without WHERE.
 */
using UnityEngine;

namespace Obtanix.Web.Sql {
	/// <summary>
	/// Where関連のクエリ
	/// </summary>
	public class WhereQuery : Query {
		public WhereQuery(IQuery prev, string predicate) : base(prev) {
			if (string.IsNullOrEmpty(predicate)) return;
			this.predicate = predicate;
		}

		protected override string Value {
			get {
				return string.IsNullOrEmpty(predicate) ? string.Empty : "WHERE".ConcatWithNewLine(predicate.Indent(SQLFormat.IndentCount));
			}
		}

		private string predicate = string.Empty;
	}
}
