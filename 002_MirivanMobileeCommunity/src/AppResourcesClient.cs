using System;
using System.Threading.Tasks;

namespace Mirivan.Mobile.eCommunity
{
	public static class AppResourcesClient
	{
		/// <summary>
		/// Both paths are relative and resolve against the aggregator base address that BaseClient
		/// sets on every client.
		/// </summary>
		const string Path    = "api/v1/app/resources";
		const string PathZip = "api/v1/app/resources_zip";

		/// <summary>
		/// Get the resources the client should use
		/// </summary>
		/// <param name="sinceDate">Since date.</param>
		public static async Task<BaseClientHttpResponse> Get(long? sinceDate)
		{
			// Create the path
			string path = Path;
			// A null, zero or negative date sends no filter, so the full resource list is
			// requested.
			if (sinceDate.HasValue && sinceDate.Value > 0) {
				path += $"?since_date={sinceDate.Value}";
			}

			// Return the response
			return await BaseClient.Get(path, TimeSpan.FromSeconds(30));
		}

		/// <summary>
		/// Get the entire zip of resources
		/// </summary>
		public static async Task<BaseClientHttpResponse> GetZip()
		{
			// Get the resources
			return await BaseClient.Get(PathZip, TimeSpan.FromSeconds(30));
		}
	}
}
