/*
 * Loads map labels: each location's name and coordinates, its type's priority, and that type's
 * font size and colour. Location, type and type font are joined on locationTypeId, and an optional
 * road section id narrows the result; each row is turned into a LocationInfoLoadResult.
 */
using Obtanix.Milero.DB;
using Obtanix.Web.Database;
using Obtanix.Web.Sql;
using Obtanix.Web.SqlClient;
using UniLinq;
using UnityEngine;

namespace Obtanix.Milero.SQLs
{
	public class LocationInfoLoadSql : SqlBase<LocationInfoLoadResult[]>
	{
		public LocationInfoLoadSql(int? roadSectionId = null)
			: base(new QueryExecuter())
		{
			this.roadSectionId = roadSectionId;
		}

		static readonly MasterDb m = new MasterDb(false);

		readonly int? roadSectionId;

		protected override string Build()
		{
			// Inner joins drop locations lacking a type row or a font row, and a type with several
			// font rows makes its locations appear once per font row.
			Query query = SQL.InnerJoin(
				SQL.InnerJoin(
					SQL.From(
						SQL.Select(
							m.tkd_location.name,
							m.tkd_location.latitude,
							m.tkd_location.longitude,
							m.tkd_locationType.priority,
							m.tkd_locationTypeFont.fontSize,
							m.tkd_locationTypeFont.fontColor
						),
						m.tkd_location
					),
					m.tkd_locationType,
					m.tkd_location.locationTypeId,
					m.tkd_locationType.id
				),
				m.tkd_locationTypeFont,
				m.tkd_location.locationTypeId,
				m.tkd_locationTypeFont.locationTypeId
			);

			// A null id leaves the query unfiltered, so locations of all road sections are
			// returned.
			if (roadSectionId != null)
			{
				query = SQL.Where(query, x => x.Equal(m.tkd_location.roadSectionId, roadSectionId.Value));
			}

			return query;
		}

		protected override LocationInfoLoadResult[] Parse(DbCommand.Response response)
		{
			DbResponse res = response.ParseResult()[0];
			DbResponse.CheckError(res);

			return res.Rows.Select(row => ParseRow(row)).ToArray();
		}

		private LocationInfoLoadResult ParseRow(DataRow row)
		{
			var fontColorStr = row.GetString(m.tkd_locationTypeFont.fontColor.Name);

			Color fontColor;
			// Unity's parser accepts forms such as #RRGGBB, #RRGGBBAA or a colour name; its
			// success flag is not checked here.
			ColorUtility.TryParseHtmlString(fontColorStr, out fontColor);

			// Each numeric column is read through .Value, so a NULL in any of them throws
			// InvalidOperationException.
			return new LocationInfoLoadResult()
			{
				Name = row.GetString(m.tkd_location.name.Name),
				Latitude = row.GetDouble(m.tkd_location.latitude.Name).Value,
				Longitude = row.GetDouble(m.tkd_location.longitude.Name).Value,
				Priority = row.GetFloat(m.tkd_locationType.priority.Name).Value,
				FontSize = row.GetInt(m.tkd_locationTypeFont.fontSize.Name).Value,
				FontColor = fontColor,
			};
		}
	}

	/// <summary>
	/// One label row: name, coordinates, priority, font size and parsed font colour.
	/// </summary>
	public class LocationInfoLoadResult
	{
		public string Name;
		public double Latitude;
		public double Longitude;
		public float Priority;
		public int FontSize;
		public Color FontColor;
	}
}
