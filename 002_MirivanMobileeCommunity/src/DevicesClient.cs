using System.Net.Http;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace Mirivan.Mobile.eCommunity
{
	public static class DevicesClient
	{
		const string Path = "/api/v1/devices";

		/// <summary>
		/// Registers the device and returns the server's copy, which carries the assigned Id.
		/// </summary>
		public static async Task<APIDevice> Post(APIDevice device)
		{
			// Response
			HttpResponseMessage response = null;

			// Request
			StringContent content = new StringContent(JsonConvert.SerializeObject(device));

			// Client
			response = await BaseClient.Post(Path, content);

			// Ensure response status code
			response.EnsureSuccessStatusCode();

			// Response content as string
			var contentAsString = await response.Content.ReadAsStringAsync();

			// Return the device
			return JsonConvert.DeserializeObject<APIDevice>(contentAsString);
		}
	}
}
