/*
 * Holds one database row as column-to-JsonData cells and converts a cell's text to typed values on
 * demand. A null cell maps to a null result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using LitJson;

namespace Obtanix {
	/// <summary>
	/// データベースから返ってきた一行
	/// 値はすべて文字列で届き、NULLはnullになる
	/// </summary>
	public class DataRow {
		/// <summary>
		/// Column names must be unique. Add throws on a duplicate, and every getter throws
		/// KeyNotFoundException for a column that was never added.
		/// </summary>
		private readonly Dictionary<string, JsonData> cells = new Dictionary<string, JsonData>();

		public void Add(string column, JsonData value) {
			cells.Add(column, value);
		}

		public string GetString(string column) {
			var value = cells[column];
			// All typed getters go through this, so they parse the JSON value's text form rather
			// than its JSON type.
			return value == null ? null : value.ToString();
		}

		public int? GetInt(string column) {
			var value = GetString(column);
			// Parses with the invariant culture. Text that isn't an integer, such as "1.5", throws
			// FormatException instead of giving null.
			return value == null ? (int?)null : int.Parse(value, CultureInfo.InvariantCulture);
		}

		public float? GetFloat(string column) {
			var value = GetString(column);
			return value == null ? (float?)null : float.Parse(value, CultureInfo.InvariantCulture);
		}

		public double? GetDouble(string column) {
			var value = GetString(column);
			return value == null ? (double?)null : double.Parse(value, CultureInfo.InvariantCulture);
		}

		public DateTime? GetDateTime(string column) {
			var value = GetString(column);
			return value == null ? (DateTime?)null : DateTime.Parse(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// 文字列化する
		/// デバッグ用
		/// </summary>
		public override string ToString() {
			var builder = new StringBuilder();
			foreach (var cell in cells) {
				// Cells print in the dictionary's enumeration order, one "column : value" line
				// each.
				builder.AppendLine(string.Format("{0} : {1}", cell.Key, cell.Value == null ? "NULL" : cell.Value.ToString()));
			}
			return builder.ToString();
		}
	}
}
