/*
 * Persisted row in mapping_table that links a contactless identifier of a given technology type to
 * a tag id, read from data-contract input under snake_case names.
 */
using System.Runtime.Serialization;
using ActiveRecord.Mobile;
using SQLite;

namespace Mirivan.Mobile.eCommunity
{
	[ActiveDatabase("ActiveDatabase.ECommunity")]
	[Table("mapping_table")]
	[DataContract]
	public class MappingEntry : ActiveModel<MappingEntry>
	{
		#region Properties

		[DataMember(Name = "contactless_type")]
		public TechnologyType ContactlessType { get; set; }

		[DataMember(Name = "physical_id")]
		public string PhysicalId { get; set; }

		[DataMember(Name = "tag_id")]
		public int TagId { get; set; }

		#endregion

		#region Constructor

		public MappingEntry ()
		{
		}
		
		#endregion
	}
}
