/*
 * Clauses form a chain from the last back to the first, each holding the previous one. ToString
 * renders the previous chain, a newline, then this clause's Value. The trim in ConcatWithSeparator
 * drops that newline when either side is empty, so empty clauses leave no blank line.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Obtanix.Web.Sql {
	/// <summary>
	/// 一部のクエリ
	/// </summary>
	public abstract class Query : IQuery {
		private IQuery prev;

		protected abstract string Value { get; }

		protected Query(IQuery q) {
			prev = q;
		}

		/// <summary>
		/// 文字列化する
		/// </summary>
		public override string ToString() {
			return new[] { prev != null ? prev.ToString() : string.Empty, Value }.ConcatWithSeparator("\n");
		}

		public static implicit operator string(Query q) {
			if (q == null) return string.Empty;
			return q.ToString();
		}
	}

	public class FromQuery : Query {
		public FromQuery(IQuery prev, params string[] tables) : base(prev) {
			// An empty or null table list fails at construction rather than producing an empty
			// FROM.
			if (tables == null || tables.Length == 0) throw new UnityException("テーブルを指定してください。");
			tableList = new List<string>(tables);
		}

		protected override string Value {
			get {
				return "FROM".ConcatWithNewLine(tableList.ConcatWithSeparator(",\n").Indent(SQLFormat.IndentCount));
			}
		}

		private List<string> tableList;
	}


	public class GroupByQuery : Query {
		public GroupByQuery(IQuery prev, params string[] groupKeys) : base(prev) {
			// With no keys, groupKeys stays null and the clause renders as nothing.
			if (groupKeys.Length == 0) return;
			this.groupKeys = groupKeys;
		}

		protected override string Value {
			get {
				if (groupKeys == null) return string.Empty;

				return "GROUP BY".ConcatWithNewLine(groupKeys.ConcatWithSeparator(",\n").Indent(SQLFormat.IndentCount));
			}
		}

		private IEnumerable<string> groupKeys;
	}
}
