/*
 * Base for a typed SQL operation: a subclass builds the SQL text and parses the server response,
 * and Execute chains both through a QueryExecuter. The constructor rejects a null executer.
 */
using System;
using Obtanix.Web.Database;
using UniRx;

namespace Obtanix.Web.SqlClient {
	/// <summary>
	/// SQLを組み立てて実行し、結果を解析するクラスの基底
	/// </summary>
	public abstract class SqlBase<T> {
		private readonly QueryExecuter executer;

		protected SqlBase(QueryExecuter executer) {
			if (executer == null) throw new ArgumentNullException("executer");
			this.executer = executer;
		}

		/// <summary>
		/// SQL文を作る
		/// </summary>
		protected abstract string Build();

		/// <summary>
		/// サーバからの返答を解析する
		/// </summary>
		protected abstract T Parse(DbCommand.Response response);

		/// <summary>
		/// SQLを実行して、解析した結果を一度だけ流す
		/// SqlException以外の失敗はSqlExceptionに包まれる
		/// </summary>
		public IObservable<T> Execute() {
			// Defer postpones Build and the request until subscription, so each subscriber sends
			// its own request. Errors from Build, the request or Parse reach Catch and come out as
			// a SqlException, and an existing SqlException passes through unchanged.
			return Observable.Defer(() => executer.Execute(Build()))
				.Select(x => Parse(x))
				.Catch((Exception ex) => Observable.Throw<T>(ex as SqlException ?? new SqlException("SQLの実行に失敗しました。", ex)));
		}
	}
}
