/*
 * Builds WHERE conditions as a tree that is rendered only when converted to text. Leaf predicates
 * hold pre-rendered operand strings, & and | join two predicates into a container, and ! returns a
 * copy with its positive flag flipped. Each node therefore prints either its positive or its
 * negative wording. Null operands are absorbed: & and | return the other side and ! returns null,
 * so optional conditions combine without checks. PredicateBuilder is the object handed to query
 * lambdas.
 */
using StringBuilder = System.Text.StringBuilder;

namespace Obtanix.Web.Sql.Predicates {
	/// <summary>
	/// SQLのWhere句の条件
	/// </summary>
	public abstract class Predicate {
		protected abstract string Positive { get; }
		protected abstract string Negative { get; }

		private bool isPositive = true;

		protected const string NullValue = "NULL";

		protected Predicate() { }

		/// <summary>
		/// 文字列に変換する
		/// </summary>
		public override string ToString() { return isPositive ? Positive : Negative; }

		/// <summary>
		/// 反転した物を返す
		/// </summary>
		private Predicate Not {
			get {
				// MemberwiseClone leaves the original untouched and shares any child predicates
				// with it; negating twice returns to the positive wording.
				var predicate = MemberwiseClone() as Predicate;
				predicate.isPositive = !predicate.isPositive;
				return predicate;
			}
		}

		/// <summary>
		/// 数値をSQL用の形式にかえる
		/// </summary>
		public static string ValueToString(object value) {
			if (value == null) return NullValue;
			// Strings are quoted with backslashes and single quotes doubled, so it's becomes
			// 'it''s'. Other values use ToString unquoted, and null becomes NULL.
			return value is string ? string.Format("'{0}'", value.ToString().Replace("\\", "\\\\").Replace("'", "''")) : value.ToString();
		}

		public static Predicate operator !(Predicate predicate) {
			// エラー回避
			if (predicate == null) return null;

			return predicate.Not;
		}

		public static Predicate operator &(Predicate p1, Predicate p2) {
			return p1 == null ? p2 : p2 == null ? p1 : new PredicateContainer(p1, p2, "AND");
		}

		public static Predicate operator |(Predicate p1, Predicate p2) {
			return p1 == null ? p2 : p2 == null ? p1 : new PredicateContainer(p1, p2, "OR");
		}

		public static implicit operator string(Predicate predicate) {
			// エラー回避
			if (predicate == null) return null;

			return predicate.ToString();
		}
	}


	/// <summary>
	/// Where句を作れるやつ
	/// </summary>
	public class PredicateBuilder {
		public PredicateBuilder() { }

		public Predicate Not(Predicate p) {
			return !p;
		}

		/// <summary>
		/// 値を適切なSQL形式にしてくれる
		/// </summary>
		public string Val(object value) { return Predicate.ValueToString(value); }

		/// <summary>
		/// The four range methods map onto RangePredicate's greater and equals flags; for example,
		/// GTE(a, 3) renders "a &gt;= 3".
		/// </summary>
		public Predicate GT(object value1, object value2) { return new RangePredicate(value1, value2, true, false); }

		public Predicate GTE(object value1, object value2) { return new RangePredicate(value1, value2, true, true); }

		public Predicate LT(object value1, object value2) { return new RangePredicate(value1, value2, false, false); }

		public Predicate LTE(object value1, object value2) { return new RangePredicate(value1, value2, false, true); }

		public Predicate Like(object obj, string pattern) { return new LikePredicate(obj, pattern); }

		/// <summary>
		/// 括弧で括る
		/// </summary>
		public Predicate Bind(Predicate p) {
			// A null predicate stays null instead of becoming empty parentheses.
			return p == null ? null : p.Bind();
		}
	}

	/// <summary>
	/// 等しいと言う関係にあるか
	/// </summary>
	public class EqualPredicate : Predicate {
		private string val1 = string.Empty;
		private string val2 = string.Empty;

		public EqualPredicate(object value1, object value2) {
			// Operands are stored through ToString exactly as given, so neither may be null, and
			// string values must already be quoted through Val.
			val1 = value1.ToString();
			val2 = value2.ToString();
		}

		protected string Value1 {
			get { return val1; }
		}

		protected string Value2 {
			get { return val2; }
		}

		protected override string Positive {
			get {
				// Only a second operand of exactly NULL, as Val(null) produces, switches to IS /
				// IS NOT; for example, "t.c IS NULL".
				var relationWord = val2 == NullValue ? "IS" : "=";
				return val1.ConcatWithSpace(relationWord, val2);
			}
		}

		protected override string Negative {
			get {
				var relationWord = val2 == NullValue ? "IS NOT" : "<>";
				return val1.ConcatWithSpace(relationWord, val2);
			}
		}
	}

	public static class PredicateBuilderExtensions {
		public static Predicate Equal(this PredicateBuilder target, object value1, object value2) { return new EqualPredicate(value1, value2); }
	}

	public class RangePredicate : EqualPredicate {
		public RangePredicate(object value1, object value2, bool greater, bool equals) : base(value1, value2) {
			isGreater = greater;
			isEquals = equals;
		}

		protected override string Positive {
			get {
				var relationWord = isGreater ? ">" : "<";
				relationWord = relationWord + (isEquals ? "=" : string.Empty);
				return Value1.ConcatWithSpace(relationWord, Value2);
			}
		}

		protected override string Negative {
			get {
				// Negation flips the direction and toggles equality, so GT(a, 5) negated is "a <=
				// 5" and negated LTE uses ">".
				var relationWord = isGreater ? "<" : ">";
				relationWord = relationWord + (isEquals ? string.Empty : "=");
				return Value1.ConcatWithSpace(relationWord, Value2);
			}
		}

		private bool isGreater;
		private bool isEquals;
	}

	/// <summary>
	/// 値が何か適当な文字列に似ているか
	/// </summary>
	public class LikePredicate : EqualPredicate {
		/// <summary>
		/// The pattern is always quoted, so "%ab%" becomes '%ab%', while the first operand is used
		/// as given.
		/// </summary>
		public LikePredicate(object obj, string pattern) : base(obj, ValueToString(pattern)) { }

		protected override string Positive {
			get {
				const string relationWord = "LIKE";
				return Value1.ConcatWithSpace(relationWord, Value2);
			}
		}

		protected override string Negative {
			get {
				const string relationWord = "NOT LIKE";
				return Value1.ConcatWithSpace(relationWord, Value2);
			}
		}
	}

	/// <summary>
	/// 条件同士をAndまたはOrの関係でつなげた物を表すクラス
	/// </summary>
	public class PredicateContainer : Predicate {
		private Predicate p1;
		private Predicate p2;
		private string expression;

		public PredicateContainer(Predicate p1, Predicate p2, string expression) {
			this.p1 = p1;
			this.p2 = p2;
			this.expression = expression;
		}

		protected override string Positive {
			get { return ConcatStringValue; }
		}

		protected override string Negative {
			get { return string.Format("NOT{0}({0}{1}{0})", SQLFormat.NewLine, ConcatStringValue.Indent(SQLFormat.IndentCount)); }
		}

		private string ConcatStringValue {
			get {
				// Renders "p1 AND" and puts p2 on the next line. Negation wraps this whole text in
				// NOT and parentheses, indented when indenting is on.
				return string.Format("{1} {2}{0}{3}", SQLFormat.NewLine, Operand(p1), expression, Operand(p2));
			}
		}

		/// <summary>
		/// An operand joined by the other word (OR inside AND, AND inside OR) is bracketed, so it
		/// keeps its grouping.
		/// </summary>
		private Predicate Operand(Predicate p) {
			// For example, (a OR b) joined by AND prints its OR part inside SinglePredicate
			// brackets, while a chain of ANDs stays flat.
			var container = p as PredicateContainer;
			return container != null && container.expression != expression ? p.Bind() : p;
		}
	}

	public class SinglePredicate : Predicate {
		private Predicate predicate;

		public SinglePredicate(Predicate predicate) {
			this.predicate = predicate;
		}

		protected override string Positive {
			get { return MakeValue(predicate); }
		}


		protected override string Negative {
			// Negating a bracket negates its inner predicate instead, so a bracketed "a = 1"
			// prints the brackets around "a <> 1" rather than NOT.
			get { return MakeValue(!predicate); }
		}

		private string MakeValue(Predicate p) {
			return string.Format("({0}{1}{0})", SQLFormat.NewLine, ((string)p).Indent(SQLFormat.IndentCount));
		}
	}

	public static class PredicateExtensions {
		/// <summary>
		/// 括弧で括る
		/// </summary>
		public static Predicate Bind(this Predicate p) {
			return new SinglePredicate(p);
		}
	}
}
