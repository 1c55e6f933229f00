/*
 * Loads spot rows from the master database's tkd_spot table and maps each row to a SpotEntity.
 * Build produces the SELECT text and adds a WHERE on roadSectionId only when a section was given.
 * Parse reads the first result set and checks it for errors before mapping.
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
	/// スポットエンティティ一覧を取得するSQLです。
	/// </summary>
	public class SpotEntitiesLoadSql : SqlBase<SpotEntity[]>
	{
		/// <summary>
		/// 全区間のスポットを取得します。
		/// </summary>
		public SpotEntitiesLoadSql ()
			: base (new QueryExecuter ())
		{
		}

		/// <summary>
		/// 指定した区間のスポットを取得します。
		/// </summary>
		/// <param name="roadSectionId">街道区間ID</param>
		public SpotEntitiesLoadSql (int roadSectionId)
			: this ()
		{
			this.roadSectionId = roadSectionId;
		}

		static readonly MasterDb m = new MasterDb (false);

		/// <summary>
		/// This is null when the parameterless constructor is used, and that makes Build return the
		/// query with no filter.
		/// </summary>
		readonly int? roadSectionId;

		protected override string Build ()
		{
			var query = SQL.From (SQL.Select (m.tkd_spot.AllColumns), m.tkd_spot);
			if (roadSectionId == null) return query;
			return SQL.Where (query, x => x.Equal (m.tkd_spot.roadSectionId, roadSectionId.Value));
		}

		protected override SpotEntity[] Parse (DbCommand.Response response)
		{
			DbResponse res = response.ParseResult () [0];
			DbResponse.CheckError (res);
			return res.Rows.Select (x => new SpotEntity (x)).ToArray ();
		}
	}
}
