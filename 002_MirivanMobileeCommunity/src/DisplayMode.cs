/*
 * Enumerates three display modes, List, Mosaic and Tabs, numbered from zero.
 */
namespace Mirivan.Mobile.eCommunity
{
    public enum DisplayMode
    {
        List,
        Mosaic,
        Tabs,
    }
}
