/*
 * Builds a query for one spot's address, URL, phone and detail rows, and turns the returned rows
 * into a SpotDetailInfo. Every join and the filter key on both the spot id and the road section
 * id. Rows come back ordered by detail type id, each repeating the spot's own columns.
 */
using UniLinq;
using Obtanix.Milero.DB;
using Obtanix.Milero.Entities;
using Obtanix.Web.Database;
using Obtanix.Web.Sql;
using Obtanix.Web.Sql.Predicates;
using Obtanix.Web.SqlClient;

namespace Obtanix.Milero.SQLs
{
	/// <summary>
	/// スポットの住所、URL、電話番号と詳細情報を取得するSQLです。
	/// </summary>
	public class SpotDetailInfoLoadSql : SqlBase<SpotDetailInfoLoadSql.Result>
	{
		/// <param name="spot">詳細情報を取得するスポット</param>
		public SpotDetailInfoLoadSql (SpotEntity spot)
			: base (new QueryExecuter ())
		{
			this.spot = spot;
		}

		/// <summary>
		/// Table and column definitions shared by query building and by Result.Parse, which reads
		/// columns by their names.
		/// </summary>
		static readonly MasterDb m = new MasterDb (false);

		readonly SpotEntity spot;

		/// <summary>
		/// Nested left joins: phone and detail rows match on spot id and road section id, and
		/// detail type matches on its id. A spot with no phone or details still yields a row, with
		/// null columns.
		/// </summary>
		protected override string Build ()
		{
			// 電話番号と詳細はないこともあるので外部結合にする
			var query = SQL.LeftJoin (
				SQL.LeftJoin (
					SQL.LeftJoin (
						SQL.From (SQL.Select (m.tkd_spot.id, m.tkd_spot.address, m.tkd_spot.url, m.tkd_spotPhone.phoneNumber, m.tkd_spotDetailType.name, m.tkd_spotDetail.value), m.tkd_spot),
						m.tkd_spotPhone,
						new PredicateBuilder ().Equal (m.tkd_spotPhone.spotId, m.tkd_spot.id) & new PredicateBuilder ().Equal (m.tkd_spotPhone.roadSectionId, m.tkd_spot.roadSectionId)),
					m.tkd_spotDetail,
					new PredicateBuilder ().Equal (m.tkd_spotDetail.spotId, m.tkd_spot.id) & new PredicateBuilder ().Equal (m.tkd_spotDetail.roadSectionId, m.tkd_spot.roadSectionId)),
				m.tkd_spotDetailType,
				m.tkd_spotDetail.spotDetailTypeId,
				m.tkd_spotDetailType.id);

			// Sorting by detail type id fixes the order of Details.
			return SQL.OrderBy (SQL.Where (query, x => x.Equal (m.tkd_spot.id, spot.SpotId) & x.Equal (m.tkd_spot.roadSectionId, spot.RoadSectionId)),
				x => x.Asc (m.tkd_spotDetail.spotDetailTypeId));
		}

		protected override Result Parse (DbCommand.Response response)
		{
			// Only the first result set is used, and it goes through DbResponse.CheckError before
			// its rows are read.
			DbResponse res = response.ParseResult () [0];
			DbResponse.CheckError (res);
			return new Result (spot.SpotId, res.Rows.ToArray ());
		}

		public class Result
		{
			readonly int spotId;
			readonly DataRow[] rows;

			public Result (int spotId, DataRow[] rows)
			{
				this.spotId = spotId;
				this.rows = rows;
			}

			/// <summary>
			/// 行をまとめてスポットの詳細情報にします。
			/// </summary>
			public SpotDetailInfo Parse ()
			{
				var info = new SpotDetailInfo () { SpotId = spotId };
				// No rows gives an info holding only SpotId.
				var first = rows.FirstOrDefault ();
				if (first == null) return info;

				// The spot-level columns repeat on every row, so the first row supplies them.
				info.Address = first.GetString (m.tkd_spot.address.Name);
				info.Url = first.GetString (m.tkd_spot.url.Name);
				info.PhoneNumber = first.GetString (m.tkd_spotPhone.phoneNumber.Name);
				// Rows where the join found no detail type have a null name and are skipped. A
				// typed detail with a null value is kept.
				info.Details.AddRange (rows
					.Where (x => x.GetString (m.tkd_spotDetailType.name.Name) != null)
					.Select (x => new SpotDetailInfoRow (x.GetString (m.tkd_spotDetailType.name.Name), x.GetString (m.tkd_spotDetail.value.Name))));
				return info;
			}
		}
	}
}
