/*
 * Contract for an area that tests whether a location lies inside it and has a priority.
 */
namespace Mirivan.Mobile.eCommunity
{
    public interface IArea
    {
        bool ContainsLocation(Mirivan.Mobile.Toolkit.CVLocation location);

        int Priority { get; }
    }
}
