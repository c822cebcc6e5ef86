using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// One HttpClient shared by a client's JSON requests. Each request gets its own headers and
	/// timeout; the body is read before the task completes.
	/// </summary>
	public class NetworkClient
	{
		readonly HttpClient _client;

		public NetworkClient ()
		{
			_client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
		}

		/// <summary>
		/// Sends a GET once setupHeaders has filled the request. The token or the timeout (when
		/// positive) cancels it.
		/// </summary>
		public async Task<HttpResponseMessage> GetAsync (string url, CancellationToken ct, Action<HttpRequestMessage> setupHeaders, TimeSpan timeout)
		{
			using (var cts = CancellationTokenSource.CreateLinkedTokenSource (ct)) {
				if (timeout > TimeSpan.Zero)
					cts.CancelAfter (timeout);

				var request = new HttpRequestMessage (HttpMethod.Get, url);
				if (setupHeaders != null)
					setupHeaders (request);

				return await _client.SendAsync (request, HttpCompletionOption.ResponseContentRead, cts.Token).ConfigureAwait (false);
			}
		}
	}
}
