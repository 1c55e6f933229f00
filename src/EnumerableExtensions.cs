/*
 * LINQ-style helpers: ForEach over any sequence, with or without a running index, and a Min that
 * picks by a two-argument comparison.
 */
using System;
using System.Collections.Generic;

namespace Obtanix {
	public static class EnumerableExtensions {
		public static void ForEach<T>(this IEnumerable<T> source, Action<T> action) {
			foreach (var item in source) action(item);
		}

		public static void ForEach<T>(this IEnumerable<T> source, Action<T, int> action) {
			var index = 0;
			// The index starts at 0 and follows enumeration order.
			foreach (var item in source) action(item, index++);
		}

		/// <summary>
		/// comparisonで一番小さい要素
		/// </summary>
		public static T Min<T>(this IEnumerable<T> source, Func<T, T, int> comparison) {
			using (var e = source.GetEnumerator()) {
				if (!e.MoveNext()) throw new InvalidOperationException("要素がありません。");
				var min = e.Current;
				while (e.MoveNext()) {
					// Strict less-than keeps the earliest of tied elements. Comparing by length,
					// "ab","cd","e" gives "e", and "ab","cd" gives "ab".
					if (comparison(e.Current, min) < 0) min = e.Current;
				}
				return min;
			}
		}
	}
}
