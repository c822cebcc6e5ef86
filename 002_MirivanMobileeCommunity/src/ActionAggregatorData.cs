/*
 * Holds an aggregator ID with the service and item IDs it links.
 */
namespace Mirivan.Mobile.eCommunity{
	public class ActionAggregatorData
	{
		public int AggregatorId { get; set; }

		public string ServiceId { get; set; }

		public string ItemId { get; set; }
	}
}
