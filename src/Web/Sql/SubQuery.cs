/*
 * Wraps another query in parentheses with an alias: Value puts the inner query's text, passed
 * through Indent, on its own lines between the brackets, followed by AS and the name.
 */
namespace Obtanix.Web.Sql {
	/// <summary>
	/// 括弧で括って別名をつけたクエリ
	/// </summary>
	public class SubQuery : Query {
		public SubQuery(Query query, string name) : base(null) {
			this.query = query;
			this.name = name;
		}

		protected override string Value {
			get { return string.Format("({0}{1}{0}) AS {2}", SQLFormat.NewLine, ((string)query).Indent(SQLFormat.IndentCount), name); }
		}

		private Query query;
		private string name;
	}
}
