/*
 * Contract for objects that expose a read-only coordinate of type CVLocationCoordinate2D.
 */
namespace Mirivan.Mobile.eCommunity
{
    public interface Geolocalizable
    {
        Mirivan.Mobile.Toolkit.CVLocationCoordinate2D Coordinate { get; }
    }
}
