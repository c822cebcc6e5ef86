/*
 * Delegate signature for beacon-scan events, carrying the sender and the scanned BeaconInfo.
 */
namespace Mirivan.Mobile.eCommunity
{
	public delegate void BeaconScannedHandler (object sender, BeaconInfo info);
}
