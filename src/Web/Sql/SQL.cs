/*
 * Static entry point of the SQL builder. Select starts a chain, and each extension method on
 * IQuery wraps the chain so far in a new clause object, so the text follows call order. For
 * example, SQL.Select("a").From("t").Where("a = 1") renders SELECT, FROM and WHERE blocks. Lambda
 * overloads pass a fresh PredicateBuilder and use the Predicate returned. The constants are raw
 * keywords for building column lists.
 */
using System;
using System.Linq;
using System.Text;
using Obtanix.Web.Sql.Predicates;
using UnityEngine;
using UniRx;

namespace Obtanix.Web.Sql {
	/// <summary>
	/// SQLを生成するためのクラス
	/// </summary>
	public static class SQL {
		/// <summary>
		/// 全ての文字
		/// </summary>
		public const string All = "*";

		/// <summary>
		/// NULLを表す文字
		/// </summary>
		public const string Null = "NULL";

		/// <summary>
		/// 等価
		/// </summary>
		public const string Distinct = "DISTINCT";

		/// <summary>
		/// 選択
		/// </summary>
		public static SelectQuery Select(params Column[] columns) { return Select((System.Collections.Generic.IEnumerable<Column>)columns); }

		/// <summary>
		/// 選択
		/// </summary>
		public static SelectQuery Select(System.Collections.Generic.IEnumerable<Column> columns) {
			// Each Column converts to its "table.name" text before SelectQuery receives it.
			return new SelectQuery(System.Linq.Enumerable.Select(columns, x => (string)x).ToArray());
		}

		/// <summary>
		/// Where句を作る
		/// </summary>
		public static WhereQuery Where(this IQuery q, Func<PredicateBuilder, Predicate> predicateMaker) {
			// A null Predicate converts to a null string, which WhereQuery turns into no WHERE
			// clause.
			return new WhereQuery(q, predicateMaker(new PredicateBuilder()));
		}

		/// <summary>
		/// 内部結合選択
		/// </summary>
		public static JoinQuery InnerJoin(this IQuery q, string table, Func<PredicateBuilder, Predicate> predicateMaker) {
			// Unlike Where, this calls ToString directly, so the lambda must not return null.
			return q.InnerJoin(table, predicateMaker(new PredicateBuilder()).ToString());
		}

		/// <summary>
		/// 指定したテーブルから値を取得する
		/// </summary>
		public static FromQuery From(this IQuery q, params string[] tables) {
			// Throws at construction when no table is given.
			return new FromQuery(q, tables);
		}

		/// <summary>
		/// グループをかける
		/// </summary>
		public static GroupByQuery GroupBy(this IQuery q, params string[] groupKeys) { return new GroupByQuery(q, groupKeys); }

		/// <summary>
		/// 内部結合選択
		/// </summary>
		public static JoinQuery InnerJoin(this IQuery q, string table, string leftKey, string rightKey) { return new JoinQuery(q, table, string.Format("{0} = {1}", leftKey, rightKey)); }

		/// <summary>
		/// 外部結合選択
		/// </summary>
		public static JoinQuery LeftJoin(this IQuery q, string table, string leftKey, string rightKey) { return new JoinQuery(q, "LEFT", table, string.Format("{0} = {1}", leftKey, rightKey)); }

		/// <summary>
		/// 内部結合選択
		/// </summary>
		public static JoinQuery InnerJoin(this IQuery q, string table, string predicate) { return new JoinQuery(q, table, predicate); }

		/// <summary>
		/// 外部結合選択
		/// </summary>
		public static JoinQuery LeftJoin(this IQuery q, string table, string predicate) { return new JoinQuery(q, "LEFT", table, predicate); }

		/// <summary>
		/// いくつ取る
		/// </summary>
		public static LimitQuery Limit(this IQuery q, int start, int count) { return new LimitQuery(q, start, count); }

		/// <summary>
		/// 並び替える
		/// </summary>
		public static OrderByQuery OrderBy(this IQuery q, Func<Order, Order> orderer) {
			// The orderer receives a new empty Order, and the Order it returns becomes the
			// clause's column/direction pairs.
			return new OrderByQuery(q, orderer(new Order()));
		}

		/// <summary>
		/// 選択
		/// </summary>
		public static SelectQuery Select(params string[] columns) { return new SelectQuery(columns); }

		/// <summary>
		/// Where句を作る
		/// </summary>
		public static WhereQuery Where(this IQuery q, string predicate) { return new WhereQuery(q, predicate); }

		/// <summary>
		/// カラム選択
		/// </summary>
		public static string Col(string table, string column) {
			// Joins the two parts without quoting, so Col("users", "id") gives "users.id".
			var value = new StringBuilder(table);
			value.AppendFormat(".{0}", column);
			return value.ToString();
		}

		/// <summary>
		/// 別名をつける
		/// </summary>
		public static string As(string element, string name) {
			// Appends " AS name" unquoted, so As("COUNT(*)", "n") gives "COUNT(*) AS n".
			var value = new StringBuilder(element);
			value.AppendFormat(" AS {0}", name);
			return value.ToString();
		}

		/// <summary>
		/// クエリを括る
		/// </summary>
		public static SubQuery As(this Query q, string name) { return new SubQuery(q, name); }
	}

}
