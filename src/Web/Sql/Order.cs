/*
 * Collects column and direction pairs for an ORDER BY in the order they are added. Asc and Desc
 * append a pair and return the same instance so calls chain, and enumerating yields the pairs in
 * that order.
 */
using System.Collections;
using System.Collections.Generic;

namespace Obtanix.Web.Sql {
	/// <summary>
	/// 並び順の指定
	/// </summary>
	public class Order : IEnumerable<KeyValuePair<string, string>> {
		/// <summary>
		/// Duplicates are kept: Asc("a").Desc("a") yields both ("a","ASC") and ("a","DESC").
		/// </summary>
		private readonly List<KeyValuePair<string, string>> columnOrderPairs = new List<KeyValuePair<string, string>>();

		/// <summary>
		/// 昇順
		/// </summary>
		public Order Asc(string column) {
			columnOrderPairs.Add(new KeyValuePair<string, string>(column, "ASC"));
			return this;
		}

		/// <summary>
		/// 降順
		/// </summary>
		public Order Desc(string column) {
			columnOrderPairs.Add(new KeyValuePair<string, string>(column, "DESC"));
			return this;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return columnOrderPairs.GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
