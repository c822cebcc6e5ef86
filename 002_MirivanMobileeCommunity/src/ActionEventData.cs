/*
 * Carries an event action's pictures and optional begin and end timestamps, read through
 * data-contract serialization.
 */
using System.Runtime.Serialization;

namespace Mirivan.Mobile.eCommunity
{
	[DataContract]
	public class ActionEventData
	{
		[DataMember (Name = "pictures")]
		public string[] PicturesUrls { get; private set; }

		[DataMember (Name = "begin_date")]
		public long? BeginDate { get; private set; }

		[DataMember (Name = "end_date")]
		public long? EndDate { get; private set; }
	}
}
