/*
 * Adds "LIMIT start,count", so start 20 and count 10 give "LIMIT 20,10". A negative argument
 * yields no clause at all.
 */
namespace Obtanix.Web.Sql {
	public class LimitQuery : Query {
		public LimitQuery(IQuery prev, int start, int count) : base(prev) {
			this.start = start;
			this.count = count;
		}

		protected override string Value {
			get {
				if (start < 0 || count < 0) return string.Empty;

				return "LIMIT".ConcatWithSpace(start.ToString().ConcatWithSeparator(",", count.ToString()));
			}
		}

		private int start;
		private int count;
	}
}
