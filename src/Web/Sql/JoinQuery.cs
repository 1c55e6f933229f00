/*
 * Adds a join clause after the previous clause, INNER unless a type is given. With indenting off
 * it renders, for example, "LEFT JOIN\nscores\nON\nusers.id = scores.uid".
 */
namespace Obtanix.Web.Sql {
	/// <summary>
	/// Join関連のクエリ
	/// </summary>
	public class JoinQuery : Query {
		public JoinQuery(IQuery prev, string table, string on) : this(prev, "INNER", table, on) { }

		public JoinQuery(IQuery prev, string type, string table, string on) : base(prev) {
			this.type = type;
			this.table = table;
			this.on = on;
		}

		protected override string Value {
			get {
				return string.Format("{0} JOIN", type).ConcatWithNewLine(
					table.Indent(SQLFormat.IndentCount),
					"ON",
					on.Indent(SQLFormat.IndentCount)
				);
			}
		}

		private string type;
		private string table;
		private string on;
	}
}
