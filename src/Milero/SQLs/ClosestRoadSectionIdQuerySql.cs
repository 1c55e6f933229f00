/*
 * Finds the road section whose two end post towns are the ones nearest a location. The query is
 * nested from the inside out: LocationOffsetQuery gives each post town's absolute latitude and
 * longitude difference from the location; PostTownQuery turns these into a distance and keeps the
 * two nearest towns; FromToIdQuery reduces those two to the smaller id as fromId and the larger as
 * toId; MainQuery joins road sections whose from and to post town ids equal that pair. Parse
 * accepts exactly one matching row.
 */
using Obtanix.Milero.DB;
using Obtanix.Web.Database;
using Obtanix.Web.Sql;
using Obtanix.Web.SqlClient;
using System;
using System.Globalization;
using UniLinq;
using System.Text;

namespace Obtanix.Milero.SQLs
{
	public class ClosestRoadSectionIdQuerySql : SqlBase<int>
	{
		public ClosestRoadSectionIdQuerySql(Location location)
			: base(new QueryExecuter())
		{
			this.location = location;
		}

		static readonly MasterDb m = new MasterDb(false);

		readonly Location location;

		protected override string Build()
		{
			// Each query wraps the next one as a subquery, so the location only enters the SQL at
			// the innermost level.
			return new MainQuery(new FromToIdQuery(new PostTownQuery(new LocationOffsetQuery(location)))).AsQuery();
		}

		protected override int Parse(DbCommand.Response response)
		{
			DbResponse res = response.ParseResult()[0];
			DbResponse.CheckError(res);

			// No match and several matches both throw. Because fromId is the smaller of the two
			// ids, a section only matches if its fromPostTownId is the smaller id of the pair.
			if (res.Rows.Count() != 1)
			{
				throw new InvalidProgramException(string.Format("ClosestRoadSectionQuerySql result row count must be 1 : count = {0}", res.Rows.Count()));
			}

			var row = res.Rows.First();
			return row.GetInt(m.tkd_roadSection.id.Name).Value;
		}

		class MainQuery
		{
			public const string ids = "ids";

			readonly FromToIdQuery fromToIdQuery;

			public MainQuery(FromToIdQuery fromToIdQuery)
			{
				this.fromToIdQuery = fromToIdQuery;
			}

			public Query AsQuery()
			{
				return SQL.InnerJoin(
					SQL.From(SQL.Select(m.tkd_roadSection.id), m.tkd_roadSection),
					SQL.As(fromToIdQuery.AsQuery(), ids),
					x => x.Equal(m.tkd_roadSection.fromPostTownId, new Column(ids, "fromId"))
					& x.Equal(m.tkd_roadSection.toPostTownId, new Column(ids, "toId")));
			}
		}

		class FromToIdQuery
		{
			public const string fromId = "fromId";
			public const string toId = "toId";

			public const string postTowns = "postTowns";

			readonly PostTownQuery postTownQuery;

			public FromToIdQuery(PostTownQuery postTownQuery)
			{
				this.postTownQuery = postTownQuery;
			}

			public Query AsQuery()
			{
				// MIN and MAX over the two nearest towns give a fixed order: towns 7 and 3 become
				// fromId 3 and toId 7.
				return SQL.From(
					SQL.Select(
						string.Format("MIN({0}) AS {1}", LocationOffsetQuery.postTownId, fromId),
						string.Format("MAX({0}) AS {1}", LocationOffsetQuery.postTownId, toId)),
					SQL.As(postTownQuery.AsQuery(), postTowns));
			}
		}

		class PostTownQuery
		{
			public const string offset = "offset";
			public const string magnitude = "magnitude";

			readonly LocationOffsetQuery locationOffsetQuery;

			public PostTownQuery(LocationOffsetQuery locationOffsetQuery)
			{
				this.locationOffsetQuery = locationOffsetQuery;
			}

			public Query AsQuery()
			{
				// Sorted by magnitude with ties broken by ascending id so equal distances give a
				// stable pair; the limit keeps two rows starting at the first.
				return SQL.Limit(SQL.OrderBy(SQL.From(
					SQL.Select(new Column(offset, LocationOffsetQuery.postTownId), BuildMagnitudeColumn()),
					SQL.As(locationOffsetQuery.AsQuery(), offset)),
					x => x.Asc(magnitude).Asc(new Column(offset, LocationOffsetQuery.postTownId))), 0, 2);
			}

			/// <summary>
			/// Builds the distance as the square root of the summed squared offsets in degrees,
			/// with longitude offsets above 180 having 180 subtracted first. For offsets of 3 and 4
			/// the magnitude is 5.
			/// </summary>
			private string BuildMagnitudeColumn()
			{
				StringBuilder builder = new StringBuilder();
				builder.AppendLine("SQRT(");
				builder.AppendLine(string.Format("	POW({0}.{1}, 2) + ", offset, LocationOffsetQuery.latitudeOffset));
				builder.AppendLine(string.Format("	POW((CASE WHEN {0}.{1} > 180 THEN {0}.{1} - 180 ELSE {0}.{1} END), 2)", offset, LocationOffsetQuery.longitudeOffset));
				builder.AppendLine(string.Format(") AS {0}", magnitude));
				return builder.ToString();
			}
		}

		/// <summary>
		/// Yields one row per post town: its id and the absolute latitude and longitude difference
		/// from the given location.
		/// </summary>
		class LocationOffsetQuery
		{
			public const string postTownId = "postTownId";
			public const string latitudeOffset = "latitudeOffset";
			public const string longitudeOffset = "longitudeOffset";

			readonly Location location;

			public LocationOffsetQuery(Location location)
			{
				this.location = location;
			}

			public Query AsQuery()
			{
				// The location's numbers are written straight into the SQL text, with a decimal point
				// whatever the device's locale.
				return SQL.From(
					SQL.Select(
						string.Format("{0} AS {1}", m.tkd_postTown.id, postTownId),
						string.Format(CultureInfo.InvariantCulture, "ABS({0} - {1}) AS {2}", m.tkd_postTown.latitude, location.Latitude, latitudeOffset),
						string.Format(CultureInfo.InvariantCulture, "ABS({0} - {1}) AS {2}", m.tkd_postTown.longitude, location.Longitude, longitudeOffset)),
					m.tkd_postTown);
			}
		}
	}
}
