/*
 * Enumerates two form attachment kinds, Photo and Sound, numbered from zero.
 */
namespace Mirivan.Mobile.eCommunity
{
    public enum FormAttachmentType
    {
        Photo,
        Sound
    }
}
