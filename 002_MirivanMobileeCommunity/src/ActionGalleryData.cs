/*
 * Carries a gallery action's picture URLs, serialized under the "pictures" key.
 */
using System.Runtime.Serialization;

namespace Mirivan.Mobile.eCommunity
{
	[DataContract]
	public class ActionGalleryData
	{
		[DataMember (Name = "pictures")]
		public string[] PicturesUrls { get; set; }
	}
}
