/*
 * Text helpers for the SQL renderers: Indent prefixes every line, and ConcatWithSeparator joins
 * pieces with a separator.
 */
using System;
using System.Collections.Generic;

namespace Obtanix.Web.Sql {

	/// <summary>
	/// 文字列表現を操作するために拡張メソッド
	/// </summary>
	public static class StringExtensions {
		/// <summary>
		/// 改行文字
		/// </summary>
		public const string NewLine = "\n";

		///	<summary>
		/// インデントサイズ
		/// </summary>
		public static int IndentSize = 4;

		public static string Indent(this string str, int count) {
			// A zero count returns the text untouched, including any CRLF line ends.
			if (count == 0) return str;

			// 改行を統一
			str = str.Replace("\r\n", "\n");
			var indent = string.Empty;
			for (var i = 0; i < IndentSize; i++) {
				indent += " ";
			}
			var initIndent = string.Empty;
			for (var i = 0; i < count; i++) {
				initIndent += indent;
			}
			// The prefix is IndentSize spaces times count, added at the start and after every
			// newline. With size 4 and count 1, "a\nb" becomes "    a\n    b".
			return initIndent + str.Replace("\n", "\n" + initIndent);
		}

		/// <summary>
		/// 後ろに文字列をくっつける
		/// </summary>
		public static string ConcatWithSpace(this string str, params string[] strings) { return ConcatWithSeparator(str, " ", strings); }

		/// <summary>
		/// 後ろに文字列をくっつける
		/// </summary>
		public static string ConcatWithNewLine(this string str, params string[] strings) { return ConcatWithSeparator(str, NewLine, strings); }

		/// <summary>
		/// 後ろに文字列をくっつける
		/// </summary>
		public static string ConcatWithSeparator(this string str, string separator, params string[] strings) {
			var list = new List<string>(strings);
			list.Insert(0, str);
			return ConcatWithSeparator(list, separator);
		}

		/// <summary>
		/// 後ろに文字列をくっつける 
		/// </summary>
		public static string ConcatWithSeparator(this IEnumerable<string> strings, string separator) {
			var sum = string.Empty;
			foreach (var s in strings) {
				sum += string.Format("{0}{1}", s, separator);
			}
			// Trim treats the separator as a set of characters, so any of them at either end of
			// the result is removed. Empty first or last pieces therefore vanish, while an empty
			// middle piece leaves a doubled separator.
			return sum.Trim(separator.ToCharArray());
		}
	}
}
