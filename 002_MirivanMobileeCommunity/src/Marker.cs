/*
 * Maps a marker record to the markers table and to JSON. A marker has its own Id and a PhysicalId,
 * and it is linked to a location by LocationId. It also carries a technology type and a server
 * host.
 */
using SQLite;
using ActiveRecord.Mobile;
using Mirivan.Mobile.Toolkit;
using System.Runtime.Serialization;

namespace Mirivan.Mobile.eCommunity
{
	[ActiveDatabase("ActiveDatabase.ECommunity")]
	[Table("markers")]
	[DataContract]
	public class Marker : ActiveRecord.Mobile.ActiveModel<Marker>
	{
		[PrimaryKey]
		[DataMember(Name = "id")]
		public int Id { get; set; }
		[DataMember(Name = "physical_id")]
		public int PhysicalId { get; set; }
		[DataMember(Name = "location_id")]
		public int LocationId { get; set; }

		[DataMember(Name = "technology_type")]
		public TechnologyType TechnologyType { get; set; }

		[DataMember(Name = "server_host")]
		public string ServerHost { get; set; }
	}
}
