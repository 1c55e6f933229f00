/*
 * Loads one road section together with both of its end post towns. The post town table is joined
 * twice under the aliases fromPostTown and toPostTown, and each copy's columns are selected under
 * a from_ or to_ prefix so their names don't collide in the row. Parser then builds the
 * RoadSection from the section id, the two towns and the min and max corner locations. Exactly one
 * row is accepted.
 */
using Obtanix.Milero.DB;
using Obtanix.Milero.Entities;
using Obtanix.Web.Database;
using Obtanix.Web.Sql;
using Obtanix.Web.SqlClient;
using System;
using UniLinq;

namespace Obtanix.Milero.SQLs
{
	/// <summary>
	/// 街区情報テーブルから特定の街区情報を抽出するSQLです。
	/// </summary>
	public class RoadSectionLoadSql : SqlBase<RoadSection>
	{
		/// <summary>
		/// The prefixes must stay the same in BuildColumns and ParseRowToPostTown, or the parser
		/// reads column names the query never produced.
		/// </summary>
		const string FromPostTownPrefix = "from_";
		const string ToPostTownPrefix = "to_";

		const string FromPostTown = "fromPostTown";
		const string ToPostTown = "toPostTown";

		/// <summary>
		/// フィールドを初期化します。
		/// </summary>
		/// <param name="roadSectionId">街区ID</param>
		public RoadSectionLoadSql(int roadSectionId)
			: base(new QueryExecuter())
		{
			this.roadSectionId = roadSectionId;
		}

		static readonly MasterDb m = new MasterDb(false);

		readonly int roadSectionId;

		protected override string Build()
		{
			// The column list is every road section column unprefixed plus every post town column
			// twice; the town's name column, for example, is selected once as from_name and once
			// as to_name.
			var cols = m.tkd_roadSection.AllColumns.Select(x => (string)x)
				.Concat(PostTownSelectColumnBuilder.BuildColumns(FromPostTown, FromPostTownPrefix))
				.Concat(PostTownSelectColumnBuilder.BuildColumns(ToPostTown, ToPostTownPrefix))
				.ToArray();

			// Each inner join links one end id of the section to the id column of one aliased copy
			// of the post town table.
			var query = SQL.InnerJoin(
				SQL.InnerJoin(
				SQL.From(
					SQL.Select(cols),
					m.tkd_roadSection),
					SQL.As(m.tkd_postTown, FromPostTown),
					m.tkd_roadSection.fromPostTownId,
					SQL.Col(FromPostTown, m.tkd_postTown.id.Name)),
				SQL.As(m.tkd_postTown, ToPostTown),
				m.tkd_roadSection.toPostTownId,
				SQL.Col(ToPostTown, m.tkd_postTown.id.Name));

			return SQL.Where(query,
				x => x.Equal(m.tkd_roadSection.id, roadSectionId));
		}

		protected override RoadSection Parse(DbCommand.Response response)
		{
			DbResponse res = response.ParseResult()[0];
			DbResponse.CheckError(res);

			// Zero rows comes from an unknown id, or from an end town missing, since the inner
			// joins then drop the section; zero or several rows throw InvalidProgramException.
			if (res.Rows.Count() != 1)
			{
				throw new InvalidProgramException(string.Format("RoadSectionLoadSql result row count must be 1 : count = {0}", res.Rows.Count()));
			}

			var row = res.Rows.First();
			return Parser.ParseRowToRoadSection(row);
		}

		class PostTownSelectColumnBuilder
		{
			public static string[] BuildColumns(string tableName, string prefix)
			{
				return m.tkd_postTown.AllColumns.Select(column => BuildColumn(tableName, prefix, column)).ToArray();
			}

			/// <summary>
			/// Aliases one column of the given table alias to prefix plus the column's own name.
			/// </summary>
			private static string BuildColumn(string tableName, string prefix, Column column)
			{
				var asStatement = SQL.As(column.Name, prefix + column.Name);
				return SQL.Col(tableName, asStatement);
			}
		}

		class Parser
		{
			public static RoadSection ParseRowToRoadSection(DataRow row)
			{
				// The bounding corners are built as Location(latitude, longitude), with the min
				// pair first and the max pair second.
				var roadSection = new RoadSection(
					row.GetInt(m.tkd_roadSection.id.Name).Value,
					ParseRowToPostTown(row, FromPostTownPrefix),
					ParseRowToPostTown(row, ToPostTownPrefix),
					new Location(row.GetDouble(m.tkd_roadSection.minLatitude.Name).Value, row.GetDouble(m.tkd_roadSection.minLongitude.Name).Value),
					new Location(row.GetDouble(m.tkd_roadSection.maxLatitude.Name).Value, row.GetDouble(m.tkd_roadSection.maxLongitude.Name).Value)
				);

				return roadSection;
			}

			/// <summary>
			/// Reads id, name and coordinates of one end town by prefixing each post town column
			/// name, matching the aliases made in BuildColumn.
			/// </summary>
			private static PostTown ParseRowToPostTown(DataRow row, string prefix)
			{
				return new PostTown(
					row.GetInt(prefix + m.tkd_postTown.id.Name).Value,
					row.GetString(prefix + m.tkd_postTown.name.Name),
					new Location(row.GetDouble(prefix + m.tkd_postTown.latitude.Name).Value, row.GetDouble(prefix + m.tkd_postTown.longitude.Name).Value)
				);
			}
		}
	}
}
