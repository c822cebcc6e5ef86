/*
 * Attachment kinds for incidents: Photo is 0 and Sound is 1.
 */
namespace Mirivan.Mobile.eCommunity
{
	public enum IncidentAttachmentType
	{
		Photo = 0,
		Sound = 1
	}
}
