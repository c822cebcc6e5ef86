/*
 * Stores thumbnail sizes in the SQLite table thumbnail, one row per URL, with JSON field names set
 * by the data contract.
 */
using SQLite;
using System.Runtime.Serialization;
using ActiveRecord.Mobile;

namespace Mirivan.Mobile.eCommunity
{
	[Table("thumbnail")]
	[DataContract]
	[ActiveDatabase("ActiveDatabase.ECommunity")]
	public class Thumbnail : ActiveModel<Thumbnail>
	{
		public Thumbnail ()
		{
		}

		[PrimaryKey]
		[DataMember(Name="url")]
		public string Url { get; set; }

		[DataMember(Name="width")]
		public int Width { get; set; }

		[DataMember(Name="height")]
		public int Height { get; set; }
	}
}
