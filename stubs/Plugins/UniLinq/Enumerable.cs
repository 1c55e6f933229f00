// Stand-in for the UniLinq plugin (a LINQ to Objects for Unity): each call is handed on to System.Linq.
using System;
using System.Collections.Generic;
using System.Linq;
using Linq = System.Linq.Enumerable;

namespace UniLinq
{
    public static class Enumerable
    {
        public static IEnumerable<int> Range(int start, int count) { return Linq.Range(start, count); }

        public static IEnumerable<TR> Select<T, TR>(this IEnumerable<T> source, Func<T, TR> selector) { return Linq.Select(source, selector); }
        public static IEnumerable<T> Where<T>(this IEnumerable<T> source, Func<T, bool> predicate) { return Linq.Where(source, predicate); }
        public static IEnumerable<T> Concat<T>(this IEnumerable<T> first, IEnumerable<T> second) { return Linq.Concat(first, second); }
        public static IOrderedEnumerable<T> OrderByDescending<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector) { return Linq.OrderByDescending(source, keySelector); }

        public static T[] ToArray<T>(this IEnumerable<T> source) { return Linq.ToArray(source); }
        public static Dictionary<TKey, TValue> ToDictionary<T, TKey, TValue>(this IEnumerable<T> source, Func<T, TKey> keySelector, Func<T, TValue> valueSelector) { return Linq.ToDictionary(source, keySelector, valueSelector); }

        public static int Count<T>(this IEnumerable<T> source) { return Linq.Count(source); }
        public static bool Any<T>(this IEnumerable<T> source, Func<T, bool> predicate) { return Linq.Any(source, predicate); }
        public static bool All<T>(this IEnumerable<T> source, Func<T, bool> predicate) { return Linq.All(source, predicate); }
        public static float Average<T>(this IEnumerable<T> source, Func<T, float> selector) { return Linq.Average(source, selector); }

        public static T First<T>(this IEnumerable<T> source) { return Linq.First(source); }
        public static T FirstOrDefault<T>(this IEnumerable<T> source) { return Linq.FirstOrDefault(source); }
        public static T LastOrDefault<T>(this IEnumerable<T> source) { return Linq.LastOrDefault(source); }
        public static T Single<T>(this IEnumerable<T> source) { return Linq.Single(source); }
    }
}
