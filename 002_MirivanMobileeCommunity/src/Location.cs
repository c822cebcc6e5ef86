/*
 * Stores a named map location, with its coordinates and the ids of the steps found there, in the
 * locations table. The id list cannot be a column, so it is marked Ignore and kept as JSON text
 * through StepsIdsAsString.
 */
using SQLite;
using ActiveRecord.Mobile;
using Mirivan.Mobile.Toolkit;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Mirivan.Mobile.eCommunity
{
	[ActiveDatabase("ActiveDatabase.ECommunity")]
	[Table("locations")]
	[DataContract]
	public class Location : ActiveRecord.Mobile.ActiveModel<Location>
	{
		[PrimaryKey]
		[DataMember(Name = "id")]
		public int Id{ get; set; }
		[DataMember(Name = "name")]
		public string Name{ get; set; }
		[DataMember(Name = "latitude")]
		public double Latitude{ get; set; }
		[DataMember(Name = "longitude")]
		public double Longitude{ get; set; }
		[DataMember(Name = "steps_ids")]
		[Ignore]
		public List<string> StepsIds{ get; set; }
		/// <summary>
		/// A null list is stored as the text "null" and is read back as null.
		/// </summary>
		[IgnoreDataMember]
		public string StepsIdsAsString{
			get{ return Newtonsoft.Json.JsonConvert.SerializeObject(StepsIds); }
			set{ StepsIds = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(value); }
		}
	}
}
