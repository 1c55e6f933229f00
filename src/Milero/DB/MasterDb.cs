/*
 * Describes the master database's schema as objects. One Database subclass holds a property per
 * table, and one nested Table subclass per table holds a Column property per column. Entity
 * classes fetch the shared instance, pick a table definition and look up DataRow values by each
 * Column's Name, so entity code binds to the C# property names here. Each nested table passes the
 * database name and write flag to its base constructor and supplies its physical table name
 * through __tableName.
 */
namespace Obtanix.Milero.DB
{
	public class MasterDb : Web.Sql.Database
	{
		/// <summary>
		/// writeDbName goes straight to the base Database; the shared instance built below passes
		/// false.
		/// </summary>
		public MasterDb(bool writeDbName) : base(writeDbName)
		{
		}
		#region shared instance initialization
		/// <summary>
		/// Backing field for SharedInstance; it stays null until that property is first read.
		/// </summary>
		static MasterDb sharedInstance;

		/// <summary>
		/// Created on first access with writeDbName false and returned unchanged afterwards, so
		/// every entity that reads column names through it sees the same table and column objects.
		/// </summary>
		public static MasterDb SharedInstance => sharedInstance ?? (sharedInstance = new MasterDb(false));
		#endregion

		/// <summary>
		/// Fixed database name given to the base class.
		/// </summary>
		public override string Name => "xsvx1019711_obtanix";

		/// <summary>
		/// The setters are private, so outside code can read these table definitions but cannot
		/// replace them. The entities read tkd_spot, tkd_spotPicture, tkd_fixedViewSpot and
		/// tkd_version through these properties.
		/// </summary>
		public tkd_spot_Define tkd_spot { get; private set; }
		public tkd_spotPhone_Define tkd_spotPhone { get; private set; }
		public tkd_spotPicture_Define tkd_spotPicture { get; private set; }
		public tkd_fixedViewSpot_Define tkd_fixedViewSpot { get; private set; }
		public tkd_spotDetail_Define tkd_spotDetail { get; private set; }
		public tkd_spotDetailType_Define tkd_spotDetailType { get; private set; }
		public tkd_location_Define tkd_location { get; private set; }
		public tkd_locationType_Define tkd_locationType { get; private set; }
		public tkd_locationTypeFont_Define tkd_locationTypeFont { get; private set; }
		public tkd_roadSection_Define tkd_roadSection { get; private set; }
		public tkd_postTown_Define tkd_postTown { get; private set; }
		public tkd_version_Define tkd_version { get; private set; }
		public tkd_notification_Define tkd_notification { get; private set; }

		/// <summary>
		/// tkd_v1_fixedViewSpot
		/// </summary>
		public class tkd_fixedViewSpot_Define : Web.Sql.Table
		{
			/// <summary>
			/// Every nested table constructor has this same shape and forwards both arguments
			/// unchanged to Web.Sql.Table.
			/// </summary>
			public tkd_fixedViewSpot_Define(string dbName, bool writeDbName) : base(dbName, writeDbName)
			{
			}

			/// <summary>
			/// Physical table name. Each nested definition returns a constant made of tkd_v1_ and
			/// the table's short name, so renaming a physical table only touches its override.
			/// </summary>
			protected override string __tableName => "tkd_v1_fixedViewSpot";

			/// <summary>
			/// FixedViewSpotEntity reads id, name, summary, latitude and longitude by Column.Name;
			/// it defines roadSectionId but does not read it.
			/// </summary>
			public Web.Sql.Column id { get; private set; }
			public Web.Sql.Column roadSectionId { get; private set; }
			public Web.Sql.Column name { get; private set; }
			public Web.Sql.Column summary { get; private set; }
			public Web.Sql.Column latitude { get; private set; }
			public Web.Sql.Column longitude { get; private set; }
		}

		/// <summary>
		/// tkd_v1_location
		/// </summary>
		public class tkd_location_Define : Web.Sql.Table
		{
			public tkd_location_Define(string dbName, bool writeDbName) : base(dbName, writeDbName)
			{
			}

			protected override string __tableName => "tkd_v1_location";

			public Web.Sql.Column id { get; private set; }
			public Web.Sql.Column roadSectionId { get; private set; }
			public Web.Sql.Column locationTypeId { get; private set; }
			public Web.Sql.Column name { get; private set; }
			public Web.Sql.Column latitude { get; private set; }
			public Web.Sql.Column longitude { get; private set; }
		}

		/// <summary>
		/// tkd_v1_locationType
		/// </summary>
		public class tkd_locationType_Define : Web.Sql.Table
		{
			public tkd_locationType_Define(string dbName, bool writeDbName) : base(dbName, writeDbName)
			{
			}

			protected override string __tableName => "tkd_v1_locationType";

			public Web.Sql.Column id { get; private set; }
			public Web.Sql.Column name { get; private set; }
			public Web.Sql.Column priority { get; private set; }
		}

		/// <summary>
		/// tkd_v1_locationTypeFont
		/// </summary>
		public class tkd_locationTypeFont_Define : Web.Sql.Table
		{
			public tkd_locationTypeFont_Define(string dbName, bool writeDbName) : base(dbName, writeDbName)
			{
			}

			protected override string __tableName => "tkd_v1_locationTypeFont";

			/// <summary>
			/// Unlike most tables here, this one defines no id column, only locationTypeId plus the
			/// two font values.
			/// </summary>
			public Web.Sql.Column locationTypeId { get; private set; }
			public Web.Sql.Column fontSize { get; private set; }
			public Web.Sql.Column fontColor { get; private set; }
		}
		/// <summary>
		/// tkd_v1_notification
		/// </summary>
		public class tkd_notification_Define : Web.Sql.Table
		{
			public tkd_notification_Define(string dbName, bool writeDbName) : base(dbName, writeDbName)
			{
			}

			protected override string __tableName => "tkd_v1_notification";

			public Web.Sql.Column id { get; private set; }
			public Web.Sql.Column type { get; private set; }
		}

		/// <summary>
		/// tkd_v1_postTown
		/// </summary>
		public class tkd_postTown_Define : Web.Sql.Table
		{
			public tkd_postTown_Define(string dbName, bool writeDbName) : base(dbName, writeDbName)
			{
			}

			protected override string __tableName => "tkd_v1_postTown";

			public Web.Sql.Column id { get; private set; }
			public Web.Sql.Column name { get; private set; }
			public Web.Sql.Column latitude { get; private set; }
			public Web.Sql.Column longitude { get; private set; }
		}
		/// <summary>
		/// tkd_v1_roadSection
		/// </summary>
		public class tkd_roadSection_Define : Web.Sql.Table
		{
			public tkd_roadSection_Define(string dbName, bool writeDbName) : base(dbName, writeDbName)
			{
			}

			protected override string __tableName => "tkd_v1_roadSection";

			public Web.Sql.Column id { get; private set; }
			/// <summary>
			/// A road section holds two post-town id columns and min/max latitude and longitude
			/// columns, parallel to the From, To, MinLocation and MaxLocation members of the
			/// RoadSection class.
			/// </summary>
			public Web.Sql.Column fromPostTownId { get; private set; }
			public Web.Sql.Column toPostTownId { get; private set; }
			public Web.Sql.Column minLatitude { get; private set; }
			public Web.Sql.Column minLongitude { get; private set; }
			public Web.Sql.Column maxLatitude { get; private set; }
			public Web.Sql.Column maxLongitude { get; private set; }
		}

		/// <summary>
		/// tkd_v1_spot
		/// </summary>
		public class tkd_spot_Define : Web.Sql.Table
		{
			public tkd_spot_Define(string dbName, bool writeDbName) : base(dbName, writeDbName)
			{
			}

			protected override string __tableName => "tkd_v1_spot";

			/// <summary>
			/// SpotEntity reads all twelve of these columns, the numeric ones through GetInt,
			/// GetDouble or GetFloat and the text ones through GetString.
			/// </summary>
			public Web.Sql.Column id { get; private set; }
			public Web.Sql.Column roadSectionId { get; private set; }
			public Web.Sql.Column latitude { get; private set; }
			public Web.Sql.Column longitude { get; private set; }
			public Web.Sql.Column name1 { get; private set; }
			public Web.Sql.Column name2 { get; private set; }
			public Web.Sql.Column summary { get; private set; }
			public Web.Sql.Column url { get; private set; }
			/// <summary>
			/// ModelFlags interprets these values: -1 invalid, 0 no model, 1 model present.
			/// </summary>
			public Web.Sql.Column modelFlag { get; private set; }
			public Web.Sql.Column modelAngle { get; private set; }
			public Web.Sql.Column address { get; private set; }
			public Web.Sql.Column priority { get; private set; }
		}

		/// <summary>
		/// tkd_v1_spotDetail
		/// </summary>
		public class tkd_spotDetail_Define : Web.Sql.Table
		{
			public tkd_spotDetail_Define(string dbName, bool writeDbName) : base(dbName, writeDbName)
			{
			}

			protected override string __tableName => "tkd_v1_spotDetail";

			/// <summary>
			/// spotDetail, spotPhone and spotPicture each key rows with spotId and roadSectionId
			/// columns rather than an id of their own.
			/// </summary>
			public Web.Sql.Column spotId { get; private set; }
			public Web.Sql.Column roadSectionId { get; private set; }
			public Web.Sql.Column spotDetailTypeId { get; private set; }
			public Web.Sql.Column value { get; private set; }
		}

		/// <summary>
		/// tkd_v1_spotDetailType
		/// </summary>
		public class tkd_spotDetailType_Define : Web.Sql.Table
		{
			public tkd_spotDetailType_Define(string dbName, bool writeDbName) : base(dbName, writeDbName)
			{
			}

			protected override string __tableName => "tkd_v1_spotDetailType";

			public Web.Sql.Column id { get; private set; }
			public Web.Sql.Column name { get; private set; }
		}

		/// <summary>
		/// tkd_v1_spotPhone
		/// </summary>
		public class tkd_spotPhone_Define : Web.Sql.Table
		{
			public tkd_spotPhone_Define(string dbName, bool writeDbName) : base(dbName, writeDbName)
			{
			}

			protected override string __tableName => "tkd_v1_spotPhone";

			public Web.Sql.Column spotId { get; private set; }
			public Web.Sql.Column roadSectionId { get; private set; }
			public Web.Sql.Column phoneNumber { get; private set; }
		}

		/// <summary>
		/// tkd_v1_spotPicture
		/// </summary>
		public class tkd_spotPicture_Define : Web.Sql.Table
		{
			public tkd_spotPicture_Define(string dbName, bool writeDbName) : base(dbName, writeDbName)
			{
			}

			protected override string __tableName => "tkd_v1_spotPicture";

			/// <summary>
			/// SpotPictureEntity reads all five columns of this table.
			/// </summary>
			public Web.Sql.Column spotId { get; private set; }
			public Web.Sql.Column roadSectionId { get; private set; }
			public Web.Sql.Column pictureId { get; private set; }
			public Web.Sql.Column assetBundleName { get; private set; }
			public Web.Sql.Column assetName { get; private set; }
		}

		/// <summary>
		/// tkd_v1_version
		/// </summary>
		public class tkd_version_Define : Web.Sql.Table
		{
			public tkd_version_Define(string dbName, bool writeDbName) : base(dbName, writeDbName)
			{
			}

			protected override string __tableName => "tkd_v1_version";

			/// <summary>
			/// DatabaseVersionEntity reads version as a string and endOfSupportDate through
			/// GetDateTime; DatabaseVersionCheckResult then compares the version strings.
			/// </summary>
			public Web.Sql.Column version { get; private set; }
			public Web.Sql.Column endOfSupportDate { get; private set; }
		}
	}
}
