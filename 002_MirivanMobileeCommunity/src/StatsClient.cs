using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net.Http;

namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// The stats client
	/// </summary>
	public static class StatsClient
	{
		// Endpoint for path
		const string Path = "/api/v1/stats";

		/// <summary>
		/// Post the specified Guid and Stats.
		/// </summary>
		/// <param name="deviceId">Identifier.</param>
		/// <param name="stats">Stats.</param>
		public static async Task Post(Guid deviceId, List<Stat> stats)
		{
			// Create the request
			StringContent content = new StringContent(JsonConvert.SerializeObject(new PostParams() {
				DeviceId = deviceId,
				Stats = stats
			}));

			// Post request
			HttpResponseMessage response = await BaseClient.Post(Path, content);

			// Ensure response success status
			response.EnsureSuccessStatusCode();
		}

		/// <summary>
		/// Post params
		/// </summary>
		[DataContract]
		public class PostParams
		{
			/// <summary>
			/// The JSON field names here must match the names the stats endpoint expects.
			/// </summary>
			[DataMember(Name = "device_id")]
			public Guid DeviceId { get; set; }

			/// <summary>
			/// The list is sent as given, so an empty list still produces a request.
			/// </summary>
			[DataMember(Name = "stats")]
			public List<Stat> Stats { get; set; }
		}
	}
}
