/*
 * Row-backed entities for spots, spot pictures and database versions, plus small helpers for model
 * flags and spot detail display. Each entity's OnInitialize takes the matching table definition
 * from MasterDb.SharedInstance and reads every field by that definition's column name. Numeric and
 * date reads are unwrapped with .Value. ModelFlags interprets a spot's modelFlag integer, and
 * SpotDetailInfo gathers the address, URL, phone number and name/value rows for one spot.
 */
using System;
using Obtanix.Web.SqlClient;
using Obtanix.Milero.DB;

namespace Obtanix.Milero.Entities
{
	public class SpotEntity : EntityBase<SpotEntity>
	{
		public SpotEntity(DataRow row) : base(row)
		{
		}

		public int SpotId {get; private set;}
		public int RoadSectionId {get; private set;}
		public double Latitude {get; private set;}
		public double Longitude {get; private set;}
		public string Name1{ get; private set; }
		public string Name2{ get; private set; }
		public string Summary { get; private set; }
		public string Url { get; private set; }
		public int ModelFlag{ get; private set; }
		public int ModelAngle{ get; private set; }
		public string Address{ get; private set; }
		public float Priority { get; private set; }

		protected override void OnInitialize (DataRow row)
		{
			var define = MasterDb.SharedInstance.tkd_spot;
			// The table's id column becomes SpotId. Every tkd_spot column is read, and priority is
			// read as a float.
			SpotId = row.GetInt(define.id.Name).Value;
			RoadSectionId = row.GetInt(define.roadSectionId.Name).Value;
			Latitude = row.GetDouble(define.latitude.Name).Value;
			Longitude = row.GetDouble(define.longitude.Name).Value;
			Name1 = row.GetString(define.name1.Name);
			Name2 = row.GetString(define.name2.Name);
			Summary = row.GetString(define.summary.Name);
			Url = row.GetString(define.url.Name);
			ModelFlag = row.GetInt(define.modelFlag.Name).Value;
			ModelAngle = row.GetInt(define.modelAngle.Name).Value;
			Address = row.GetString(define.address.Name);
			Priority = row.GetFloat(define.priority.Name).Value;
		}
	}

	public class SpotPictureEntity : EntityBase<SpotPictureEntity>
	{
		public SpotPictureEntity(DataRow row) : base(row)
		{
		}

		public int SpotId {get; private set;}
		public int RoadSectionId {get; private set;}
		public int PictureId {get; private set;}
		public string AssetBundleName {get; private set;}
		public string AssetName {get; private set;}

		protected override void OnInitialize (DataRow row)
		{
			var define = MasterDb.SharedInstance.tkd_spotPicture;
			SpotId = row.GetInt(define.spotId.Name).Value;
			RoadSectionId = row.GetInt(define.roadSectionId.Name).Value;
			PictureId = row.GetInt(define.pictureId.Name).Value;
			AssetBundleName = row.GetString(define.assetBundleName.Name);
			AssetName = row.GetString(define.assetName.Name);
		}
	}

	public class DatabaseVersionEntity : EntityBase<DatabaseVersionEntity>
	{
		public DatabaseVersionEntity(DataRow row) : base(row)
		{

		}

		public string Version { get; private set; }
		public DateTime EndOfSupportDate { get; private set; }

		protected override void OnInitialize(DataRow row)
		{
			var define = MasterDb.SharedInstance.tkd_version;
			Version = row.GetString(define.version.Name);
			// Version stays a string, which DatabaseVersionCheckResult compares as text to pick
			// the latest version.
			EndOfSupportDate = row.GetDateTime(define.endOfSupportDate.Name).Value;
		}
	}

	public static class ModelFlags{
		public const int Invalid = -1;
		public const int NoModel = 0;
		public const int Exists = 1;

		/// <summary>
		/// An extension on int: only 1 (Exists) counts as visible, so 0, -1 and any other value
		/// hide the model.
		/// </summary>
		public static bool ModelVisible(this int modelFlag){
			if(modelFlag == ModelFlags.Exists) return true;
			else return false;
		}

		/// <summary>
		/// True for every value except -1, including values other than 0 and 1.
		/// </summary>
		public static bool IsValid(int modelFlag){
			return modelFlag != ModelFlags.Invalid;
		}
	}

	public class SpotDetailInfo{

        public int SpotId;
		public string Address;
        public string Url;
        public string PhoneNumber;
        /// <summary>
        /// Starts as an empty list, so callers can add rows without a null check.
        /// </summary>
        public System.Collections.Generic.List<SpotDetailInfoRow> Details = new System.Collections.Generic.List<SpotDetailInfoRow>();

	}

	public class SpotDetailInfoRow{
		public string Name;
		public string Value;

		public SpotDetailInfoRow(string name, string value){
			this.Name = name;
			this.Value = value;
		}
	}
}
