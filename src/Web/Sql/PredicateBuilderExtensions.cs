/*
 * Column-aware Equal overloads: a plain value is rendered as an SQL literal through Val, while two
 * columns compare by their unquoted "table.name" text.
 */
using Obtanix.Web.Sql.Predicates;

namespace Obtanix.Web.Sql {
	public static class PredicateBuilderExtensions {
		public static Predicate Equal(this PredicateBuilder target, Column column, object value) { return Predicates.PredicateBuilderExtensions.Equal(target, column, target.Val(value)); }

		public static Predicate Equal(this PredicateBuilder target, Column column1, Column column2) { return Predicates.PredicateBuilderExtensions.Equal(target, column1, column2); }
	}
}
