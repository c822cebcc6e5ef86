/*
 * Enumerates four filter kinds with explicit values starting at one.
 */
namespace Mirivan.Mobile.eCommunity
{
    public enum FilterType
    {
        SingleChoice = 1,
        MultiChoice = 2,
        Period = 3,
        News = 4
    }
}
