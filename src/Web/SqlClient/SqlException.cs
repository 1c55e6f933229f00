/*
 * Exception for a failed SQL run or response parse; the second constructor keeps the underlying
 * error as InnerException.
 */
using System;

namespace Obtanix.Web.SqlClient {
	/// <summary>
	/// SQLの実行や結果の解析に失敗したときの例外
	/// </summary>
	public class SqlException : Exception {
		public SqlException() { }

		public SqlException(string message, Exception innerException)
			: base(message, innerException) { }
	}
}
