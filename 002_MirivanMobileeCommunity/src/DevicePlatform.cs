/*
 * Enumerates three device platforms, numbered zero to two in declaration order.
 */
namespace Mirivan.Mobile.eCommunity
{
    public enum DevicePlatform
    {
        Android,
        iOS,
        WindowsPhone
    }
}
