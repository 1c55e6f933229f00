/*
 * Loads every fixed view spot row belonging to one road section and wraps each row in a
 * FixedViewSpotEntity.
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
	/// 固定の視点位置エンティティ一覧を取得するSQLです。
	/// </summary>
	public class FixedViewSpotEntitiesLoadSql : SqlBase<FixedViewSpotEntity[]>
	{
		/// <summary>
		/// フィールドを初期化します。
		/// </summary>
		/// <param name="roadSectionId">街道区間ID</param>
		public FixedViewSpotEntitiesLoadSql (int roadSectionId)
			: base (new QueryExecuter ())
		{
			this.roadSectionId = roadSectionId;
		}

		static readonly MasterDb m = new MasterDb (false);

		readonly int roadSectionId;

		protected override string Build ()
		{
			// A road section id with no spots gives an empty array, not an error.
			return SQL.Where(SQL.From (SQL.Select (m.tkd_fixedViewSpot.AllColumns), m.tkd_fixedViewSpot), x => x.Equal (m.tkd_fixedViewSpot.roadSectionId, roadSectionId));
		}

		protected override FixedViewSpotEntity[] Parse (DbCommand.Response response)
		{
			DbResponse res = response.ParseResult () [0];
			DbResponse.CheckError (res);
			return res.Rows.Select (x => new FixedViewSpotEntity (x)).ToArray ();
		}
	}
}
