/*
 * Runs the app's SQL and version-check classes against a sample database and checks what each
 * returns. The checks include the failures: a version missing from the table, an unknown
 * notification id, a location with no section between its nearest towns, and a query naming a
 * missing column. Each result is taken with Frames.Single. Each failure is asserted as an
 * exception thrown from that call.
 */
using System;
using System.Globalization;
using System.Linq;
using Obtanix.Milero;
using Obtanix.Milero.Entities;
using Obtanix.Milero.SQLs;
using Obtanix.Web.Database;
using Obtanix.Web.SqlClient;
using UnityEngine;
using Xunit;

namespace Obtanix.Tests.Milero
{
    // Runs the app's SQL classes against the sample database (db/data.sql) through the local endpoint.
    public class SqlTests
    {
        public SqlTests()
        {
            EngineLoop.Reset();
        }

        [Fact]
        public void VersionCheckFindsCurrentAndLatest()
        {
            var current = Frames.Single(new DatabaseVersionChecker("1.0.0").Check());
            Assert.Equal("1.0.0", current.CurrentVersion.Version);
            Assert.Equal(new DateTime(2099, 12, 31), current.CurrentVersion.EndOfSupportDate);
            // 1.0.0 is itself the latest version, so no update is asked for. 0.9.0 is known but
            // older, so it is.
            Assert.False(current.ShouldUpdate);

            var old = Frames.Single(new DatabaseVersionChecker("0.9.0").Check());
            Assert.True(old.ShouldUpdate);
            Assert.Equal("1.0.0", old.LatestVersion.Version);

            // An unknown version is its own exception type, distinct from merely being out of
            // date.
            Assert.Throws<DatabaseVersionDoesNotExistsException>(() => Frames.Single(new DatabaseVersionChecker("0.1.0").Check()));
        }

        [Fact]
        public void NotificationIsReadByIdAndAnUnknownIdFails()
        {
            var news = Frames.Single(new NotificationGetSql(NotificationIds.News).Execute());
            Assert.Equal("News", news.Id);
            Assert.Equal(NotificationType.Show, news.Type);

            // An unknown id gives a SqlException rather than an empty result.
            Assert.Throws<SqlException>(() => Frames.Single(new NotificationGetSql("NoSuchNotice").Execute()));
        }

        [Fact]
        public void ClosestRoadSectionIsTheOneBetweenTheTwoNearestTowns()
        {
            Assert.Equal(2, Frames.Single(new ClosestRoadSectionIdQuerySql(new Location(35.5754, 139.7213)).Execute()));
            // The two nearest towns (5 and 6) have no section between them.
            Assert.Throws<SqlException>(() => Frames.Single(new ClosestRoadSectionIdQuerySql(new Location(35.4225, 139.5655)).Execute()));

            // A device whose locale writes a decimal comma.
            var culture = CultureInfo.CurrentCulture;
            // Under this culture the latitude would be written 35,5754. Getting section 2 again
            // shows the query does not depend on the current culture's decimal separator.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(2, Frames.Single(new ClosestRoadSectionIdQuerySql(new Location(35.5754, 139.7213)).Execute()));
            }
            finally
            {
                // Restored in finally so the changed culture cannot leak into later tests, even if
                // the assert fails.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void RoadSectionCarriesBothTownsAndItsBounds()
        {
            var section = Frames.Single(new RoadSectionLoadSql(1).Execute());
            Assert.Equal(1, section.Id);
            Assert.Equal("日本橋", section.From.Name);
            Assert.Equal("品川", section.To.Name);
            // Coordinates come back as doubles and are compared to four decimal places.
            Assert.Equal(35.6197, section.To.Location.Latitude, 4);
            Assert.Equal(35.6097, section.MinLocation.Latitude, 4);
            Assert.Equal(139.7844, section.MaxLocation.Longitude, 4);
        }

        [Fact]
        public void LocationsOfAllOrOneSectionWithTheirFonts()
        {
            var all = Frames.Single(new LocationInfoLoadSql().Execute());
            var one = Frames.Single(new LocationInfoLoadSql(1).Execute());
            // The unfiltered query must return more rows than the section 1 query, and that one
            // must not be empty.
            Assert.True(all.Length > one.Length && one.Length > 0);
            var town = one.First(x => x.Name == "日本橋");
            Assert.Equal(new Color(1f, 1f, 1f, 1f), town.FontColor);
            Assert.True(town.FontSize > 0);
        }

        [Fact]
        public void SpotsOfAllOrOneSection()
        {
            var all = Frames.Single(new SpotEntitiesLoadSql().Execute());
            var one = Frames.Single(new SpotEntitiesLoadSql(2).Execute());
            Assert.Equal(9, all.Length);
            // Ids are sorted before comparing, so only membership is checked, not the query's row
            // order.
            Assert.Equal(new[] { 4, 5, 6 }, one.Select(x => x.SpotId).OrderBy(x => x));
            Assert.All(one, x => Assert.Equal(2, x.RoadSectionId));
        }

        [Fact]
        public void FixedViewSpotsOfASection()
        {
            var spots = Frames.Single(new FixedViewSpotEntitiesLoadSql(3).Execute());
            // Sorted as well, so only the two ids matter.
            Assert.Equal(new[] { 4, 5 }, spots.Select(x => x.Id).OrderBy(x => x));
        }

        [Fact]
        public void PicturesOfASpotInPictureOrder()
        {
            var spot = Frames.Single(new SpotEntitiesLoadSql(1).Execute()).Single(x => x.SpotId == 1);
            var pictures = Frames.Single(new SpotPictureEntitiesLoadSql(spot).Execute());
            Assert.Equal(new[] { "s1_p1", "s1_p2", "s1_p3" }, pictures.Select(x => x.AssetName));
            // Comparing the ids with a sorted copy requires the rows to arrive in ascending
            // PictureId order.
            Assert.Equal(pictures.Select(x => x.PictureId).OrderBy(x => x), pictures.Select(x => x.PictureId));
        }

        [Fact]
        public void SpotDetailInfoGathersAddressUrlPhoneAndNamedDetails()
        {
            var spot = Frames.Single(new SpotEntitiesLoadSql(1).Execute()).Single(x => x.SpotId == 3);
            // Parse splits the loaded rows into address, URL, phone number and named details. The
            // detail names are sorted on both sides so their order does not matter.
            var info = Frames.Single(new SpotDetailInfoLoadSql(spot).Execute()).Parse();
            Assert.Equal(spot.Address, info.Address);
            Assert.Equal(spot.Url, info.Url);
            Assert.Equal("03-0000-0003", info.PhoneNumber);
            Assert.Equal(new[] { "営業時間", "定休日", "入場料" }.OrderBy(x => x), info.Details.Select(x => x.Name).OrderBy(x => x));
            // Every named detail must carry a non-empty value.
            Assert.All(info.Details, x => Assert.False(string.IsNullOrEmpty(x.Value)));
        }

        [Fact]
        public void EndpointErrorReachesTheCallerAsSqlException()
        {
            var ex = Assert.Throws<SqlException>(() => Frames.Single(new BrokenSql().Execute()));
            // The endpoint's error text must be kept as the inner exception's message, which names
            // the bad column.
            Assert.Contains("nosuchcolumn", ex.InnerException.Message);
        }

        /// <summary>
        /// Selects a column the view does not have, so the endpoint answers with an error.
        /// </summary>
        class BrokenSql : SqlBase<int>
        {
            public BrokenSql() : base(new QueryExecuter()) { }

            protected override string Build() { return "SELECT nosuchcolumn FROM tkd_v1_spot"; }

            protected override int Parse(DbCommand.Response response)
            {
                // CheckError on the first parsed result is what raises the SqlException. The 0 is
                // returned only when no error is found.
                DbResponse.CheckError(response.ParseResult()[0]);
                return 0;
            }
        }
    }
}
