/*
 * Describes a device as a data contract whose members serialize under snake_case keys such as
 * language_code; DevicesClient sends and reads it with Json.NET, which honors these names.
 */
using System;
using System.Runtime.Serialization;

namespace Mirivan.Mobile.eCommunity
{
	[DataContract]
	public class APIDevice
	{
		[DataMember(Name = "name")]
		public string Name { get; set; }

		[DataMember(Name = "type")]
		public DeviceType Type { get; set; }

		[DataMember(Name = "width")]
		public int Width { get; set; }

		[DataMember(Name = "height")]
		public int Height { get; set; }

		[DataMember(Name = "language_code")]
		public string LanguageCode { get; set; }

		[DataMember(Name = "id")]
		public Guid Id { get; set; }

		[DataMember(Name = "os")]
		public string OS { get; set; }

		public enum DeviceType
		{
			/// <summary>
			/// Explicit values keep each platform's numeric code fixed even if members are
			/// reordered.
			/// </summary>
			IPhone = 0,
			Android = 1,
			WindowsPhone = 2
		}
	}
}
