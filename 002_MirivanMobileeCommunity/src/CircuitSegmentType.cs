/*
 * Enumerates four circuit segment kinds, numbered from zero in declaration order.
 */
namespace Mirivan.Mobile.eCommunity
{
    public enum CircuitSegmentType
    {
        Discovery,
        Steps,
        Map,
        CurrentStep
    }
}
