/*
 * Sends one or more SQL strings to a fixed server address as a single DbCommand and returns that
 * command's response stream. One connection is shared by every Execute call on an instance, and
 * each call builds a new command.
 */
using System;
using Obtanix.Web.Database;

namespace Obtanix.Web.SqlClient {
	/// <summary>
	/// 検索系のSQLをサーバで実行する
	/// </summary>
	public class QueryExecuter {
		/// <summary>
		/// executeQuery.phpのあるドメイン
		/// </summary>
		private const string Domain = "https://db.example/apps/tourapp/";

		private readonly IDbConnection connection = new QueryDbConnection(Domain);

		/// <summary>
		/// SQLをひとつのコマンドで実行する
		/// </summary>
		public IObservable<DbCommand.Response> Execute(params string[] sqls) {
			var command = new DbCommand(connection);
			command.SqlList.AddRange(sqls);
			return command.Execute();
		}
	}
}
