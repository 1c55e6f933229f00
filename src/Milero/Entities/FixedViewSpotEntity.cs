/*
 * Builds a fixed view spot from a database row, reading each field under the column name taken
 * from the shared MasterDb definition.
 */
using Obtanix.Web.SqlClient;
using Obtanix.Milero.DB;

namespace Obtanix.Milero.Entities
{
	public class FixedViewSpotEntity: EntityBase<FixedViewSpotEntity>
	{
		public FixedViewSpotEntity(DataRow row) : base(row)
		{
		}

		public int Id { get; private set; }
		public string Name { get; private set; }
		public string Summary { get; private set; }
		public double Latitude { get; private set; }
		public double Longitude { get; private set; }

		protected override void OnInitialize (DataRow row)
		{
			var define = MasterDb.SharedInstance.tkd_fixedViewSpot;
			// Numeric fields are unwrapped with .Value while strings are kept as returned, so a
			// row needs id, latitude and longitude values.
			Id = row.GetInt(define.id.Name).Value;
			Name = row.GetString(define.name.Name);
            Summary = row.GetString(define.summary.Name);
			Latitude = row.GetDouble(define.latitude.Name).Value;
			Longitude = row.GetDouble(define.longitude.Name).Value;
		}
	}
}
