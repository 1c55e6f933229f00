/*
 * Loads one spot's pictures from tkd_spotPicture, matching on both its spot ID and its road
 * section ID, sorted by ascending picture ID so that element 0 is the thumbnail. Parse maps each
 * row of the first result set to a SpotPictureEntity.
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
	/// スポットの写真エンティティ一覧を写真ID順に取得するSQLです。
	/// 先頭がサムネイルになります。
	/// </summary>
	public class SpotPictureEntitiesLoadSql : SqlBase<SpotPictureEntity[]>
	{
		/// <param name="spot">写真を取得するスポット</param>
		public SpotPictureEntitiesLoadSql (SpotEntity spot)
			: base (new QueryExecuter ())
		{
			this.spot = spot;
		}

		static readonly MasterDb m = new MasterDb (false);

		readonly SpotEntity spot;

		protected override string Build ()
		{
			return SQL.OrderBy (SQL.Where (SQL.From (SQL.Select (m.tkd_spotPicture.AllColumns), m.tkd_spotPicture),
				x => x.Equal (m.tkd_spotPicture.spotId, spot.SpotId) & x.Equal (m.tkd_spotPicture.roadSectionId, spot.RoadSectionId)),
				x => x.Asc (m.tkd_spotPicture.pictureId));
		}

		protected override SpotPictureEntity[] Parse (DbCommand.Response response)
		{
			// Only the first result set is read, and CheckError runs on it before any row is used.
			DbResponse res = response.ParseResult () [0];
			DbResponse.CheckError (res);
			return res.Rows.Select (x => new SpotPictureEntity (x)).ToArray ();
		}
	}
}
