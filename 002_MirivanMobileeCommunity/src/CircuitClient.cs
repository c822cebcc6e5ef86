/*
 * Builds endpoint paths under api/v3 and downloads circuits from the tour server as an absolute
 * URL. It adds include_beta=true when the settings ask for beta circuits.
 */
using System;
using System.Threading.Tasks;

namespace Mirivan.Mobile.eCommunity
{
	public static class CircuitClient
	{
		// Version
		const string ApiVersion = "v3";

		// Path
		const string ApiPath = "api/" + ApiVersion;

		// Resource
		const string TagsResource = ApiPath + "/totems";

		// Resource
		const string CircuitsResource = ApiPath + "/circuits";

		// Resource
		const string IncidentsResource = ApiPath + "/incidents";

		// Resource
		const string StepSharingResource = "/web/steps/";

		// Resource
		const string CircuitsTiles = "/Data/Tiles/";

		/// <summary>
		/// Dowload the circuits from server
		/// </summary>
		public static async Task<BaseClientHttpResponse> DownloadCircuits()
		{
			// UriBuilder keeps the tour host and sets the path, so the absolute URL it produces
			// overrides BaseClient's aggregator BaseAddress.
			UriBuilder builder = new UriBuilder(CVAppSettings.Urls.Tour);
			builder.Path = CircuitsResource;

			if (CVAppSettings.Circuit.IncludeBeta) {
				builder.Query = "include_beta=true";
			}

			// Return the response
			return await BaseClient.Get(builder.ToString(), TimeSpan.FromSeconds(30));
		}
	}
}
