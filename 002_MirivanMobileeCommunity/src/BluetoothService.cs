/*
 * Delegate type for handlers that take one BeaconScannedArgs and return nothing.
 */
namespace Mirivan.Mobile.eCommunity
{
    public delegate void BeaconScannedHandler(BeaconScannedArgs args);
}
