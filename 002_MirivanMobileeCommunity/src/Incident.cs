/*
 * Models an incident report and packs it into a zip archive. Newtonsoft honours the DataContract
 * attributes, so only DataMember properties are written, under their snake-case names.
 * AttachmentsPaths stays out of the JSON and instead supplies the files that Zip adds beside
 * payload.json.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.IO;
using System.Threading.Tasks;
using ActiveRecord;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	[DataContract]
	public class Incident
	{
		[DataMember(Name = "latitude")]
		public double Latitude { get; set; }

		[DataMember(Name = "longitude")]
		public double Longitude {get;set; }

		[DataMember(Name = "altitude")]
		public double Altitude {get;set; }

		[DataMember(Name = "comment")]
		public string Comment {get;set; }

		[DataMember(Name = "source")]
		public string Source {get;set; }

		[DataMember(Name = "email")]
		public string Email {get;set; }

		[DataMember(Name = "phone")]
		public string Phone {get;set;}

		[DataMember(Name = "firstname")]
		public string Firstname {get;set; }

		[DataMember(Name = "lastname")]
		public string Lastname {get;set; }

		[DataMember(Name = "nickname")]
		public string Nickname {get;set;}

		[DataMember(Name = "meta_data")]
		public Dictionary<string, object> MetaData {get;set;}

		/// <summary>
		/// Excluded from the JSON payload; Zip adds these files to the archive from where they are.
		/// </summary>
		[IgnoreDataMember]
		public List<string> AttachmentsPaths { get;set; }

		public Incident()
		{
			// Starts empty so Zip can call AddRange without a null check.
			AttachmentsPaths = new List<string>();
		}
	}

	public static class Incident_Extension
	{
		public static async Task<string> Zip(this Incident This)
		{
			var toZip = new List<string>();

			// A new GUID folder under the temporary directory keeps concurrent Zip calls from
			// overwriting each other's payload.json.
			var jsonPath = Path.Combine(MobileDirectory.AppTemporaryDirectory, Guid.NewGuid().ToString(), "payload.json");
			Directory.CreateDirectory(Path.GetDirectoryName(jsonPath));
			var json = JsonConvert.SerializeObject(This);
			File.WriteAllText(jsonPath, json);
			toZip.Add(jsonPath);

			toZip.AddRange(This.AttachmentsPaths);

			var path = await CVZipHelper.MakeZipAsync(toZip);

			// Only the temporary folder holding payload.json is removed; the attachment files are
			// left in place.
			Directory.Delete(Path.GetDirectoryName(jsonPath), true);

			return path;
		}
	}
}
