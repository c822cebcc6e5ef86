/*
 * Enumerates contextual actions; Unknown comes first, so it is the default value zero.
 */
namespace Mirivan.Mobile.eCommunity
{
    public enum ECommunityUriContextualAction
    {
        Unknown,
        Route,
        Map,
        Contact,
        AddToAgenda,
        Share,
        Skip,
    }
}
