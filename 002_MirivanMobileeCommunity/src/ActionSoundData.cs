/*
 * Carries a sound action's audio and picture addresses, serialized under the "SoundUrl" and
 * "PictureUrl" keys.
 */
using System;
using System.Runtime.Serialization;

namespace Mirivan.Mobile.eCommunity
{
	[DataContract]
	public class ActionSoundData
	{
		[DataMember (Name = "SoundUrl")]
		public Uri SoundUri { get; set; }

		[DataMember (Name = "PictureUrl")]
		public Uri PictureUri { get; set; }
	}
}
