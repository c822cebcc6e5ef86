/*
 * Stores one usage statistic as a row in the stats table of the ECommunity active database. The
 * DataMember names set the JSON keys when StatsClient posts a list of these.
 */
using System.Runtime.Serialization;
using ActiveRecord.Mobile;
using Mirivan.Mobile.Toolkit;
using SQLite;

namespace Mirivan.Mobile.eCommunity
{
	[DataContract]
	[ActiveDatabase("ActiveDatabase.ECommunity")]
	[Table("stats")]
	public class Stat : ActiveModel<Stat>
	{
		/// <summary>
		/// Id
		/// </summary>
		[PrimaryKey]
		public string Id { get; set; }

		/// <summary>
		/// Id has no DataMember, so under the DataContract it stays out of the JSON while remaining
		/// the SQLite primary key.
		/// </summary>
		[DataMember(Name = "app_id")]
		public string AppId { get; set; }

		[DataMember(Name = "item_id")]
		public string ItemId { get; set; }

		[DataMember(Name = "service_id")]
		public string ServiceId { get; set; }

		[DataMember(Name = "unix_timestamp")]
		public long UnixTimestamp { get; set; }
	}
}
