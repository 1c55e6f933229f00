/*
 * Plain data holders for the world map. A road section links two post towns and keeps a minimum
 * and a maximum Location; a post town has an id, a name and one Location.
 */
namespace Obtanix.Milero.Entities
{
	public class RoadSection
	{
		public RoadSection(int id, PostTown from, PostTown to, Location min, Location max){
			Id = id;
			From = from;
			To = to;
			MinLocation = min;
			MaxLocation = max;
		}
		/// <summary>
		/// RoadSection properties have public setters and can change after construction, while
		/// PostTown's are fixed once built.
		/// </summary>
		public int Id { get; set; }
		public PostTown From { get; set; }
		public PostTown To { get; set; }
		public Location MinLocation { get; set; }
		public Location MaxLocation { get; set; }
	}

	public class PostTown
	{
		public PostTown(int id, string name, Location location){
			Id = id;
			Name = name;
			Location = location;
		}
		public int Id { get; private set; }
		public string Name { get; private set; }
		public Location Location { get; private set; }
	}
}
