/*
 * Reads every column of every row in the version table and wraps each row in a
 * DatabaseVersionEntity, so an empty table gives an empty array.
 */
using UniLinq;
using Obtanix.Milero.DB;
using Obtanix.Milero.Entities;
using Obtanix.Web.Database;
using Obtanix.Web.Sql;
using Obtanix.Web.SqlClient;

namespace Obtanix.Milero.SQLs
{
	/// <summary>
	/// DBバージョン情報エンティティ一覧を取得するSQLです。
	/// </summary>
	public class DatabaseVersionEntitiesLoadSql : SqlBase<DatabaseVersionEntity[]>
	{
		/// <summary>
		/// 初期化します。
		/// </summary>
		public DatabaseVersionEntitiesLoadSql ()
			: base (new QueryExecuter ())
		{
		}

		static readonly MasterDb m = new MasterDb (false);

		protected override string Build ()
		{
			return SQL.From (SQL.Select (m.tkd_version.AllColumns), m.tkd_version);
		}

		protected override DatabaseVersionEntity[] Parse (DbCommand.Response response)
		{
			// Only the first result set is read, and CheckError runs before any rows are touched.
			DbResponse res = response.ParseResult () [0];
			DbResponse.CheckError (res);
			return res.Rows.Select (x => new DatabaseVersionEntity (x)).ToArray ();
		}
	}
}
