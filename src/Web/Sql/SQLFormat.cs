namespace Obtanix.Web.Sql {
	/// <summary>
	/// SQLの整形
	/// </summary>
	public static class SQLFormat {
		/// <summary>
		/// 改行
		/// </summary>
		public const string NewLine = "\n";

		/// <summary>
		/// Shared by every builder; when off, IndentCount is 0 and Indent leaves text unchanged.
		/// </summary>
		private static bool enableIndent;

		/// <summary>
		/// 整形機能
		/// </summary>
		public static bool EnableIndent {
			get { return enableIndent; }
			set { enableIndent = value; }
		}

		/// <summary>
		/// インデントの数
		/// </summary>
		public static int IndentCount { get { return EnableIndent ? 1 : 0; } }
	}
}
