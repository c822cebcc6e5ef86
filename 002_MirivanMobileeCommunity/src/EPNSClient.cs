/*
 * Talks to a push-notification HTTP API to subscribe, update and unsubscribe a PushUser. Each
 * public call first stamps the client's AppToken onto the user. SendJsonAsync then serializes the
 * user to JSON, builds the versioned URL, sends it through a fresh HttpClient and returns the
 * body; the generic overload deserializes that body. Non-success replies go to HandleError, which
 * turns a JSON error message into an exception.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net.Http;
using System.Threading;
using String = System.String;
using System.Net.Http.Headers;
using System.Reactive;
using System.Runtime.Serialization;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public class EPNSClient: IEPNSClient
	{
		const string API_URL = "https://push-api.example";
		const string API_VERSION = "v1";

		/// <summary>
		/// Optional shared handler; when it is set, every HttpClient created for a request reuses
		/// it.
		/// </summary>
		readonly HttpClientHandler _httpClientHandler;

		public string AppToken { get; set; }

		public EPNSClient (string appToken = null, HttpClientHandler handler = null) {
			_httpClientHandler = handler;
			AppToken = appToken;
		}

		#region new api

		public async Task<PushUser> SubscribeUserAsync (PushUser user, CancellationToken ct = default (CancellationToken), TimeSpan timeout = default(TimeSpan)) 
		{
			EnsureValidConfigurationWithUser (user);

			return await SendJsonAsync<PushUser> (user, HttpMethod.Post, "/users/subscribe", timeout, ct);
		}

		public async Task UpdateUserAsync (PushUser user, CancellationToken ct = default (CancellationToken), TimeSpan timeout = default(TimeSpan)) 
		{
			EnsureValidConfigurationWithUser (user);

			// -1 is the value the PushUser constructor assigns, so such a user has no server id
			// yet and is subscribed instead of updated. The reply from that subscribe call is not
			// kept here.
			if (user.UserId == -1) {
				// We want to update user, but he does not exist yet!
				await SubscribeUserAsync (user, ct, timeout);
			} else {
				// Null properties are left out of the PUT body, so an update sends only the fields
				// that have values.
				var result = await SendJsonAsync (user, HttpMethod.Put, String.Format ("/users/update/{0}", user.UserId), timeout, ct, new JsonSerializerSettings {
					NullValueHandling = NullValueHandling.Ignore });
			}
		}

		public async Task UnsubscribeUserAsync (PushUser user, CancellationToken ct = default (CancellationToken), TimeSpan timeout = default(TimeSpan)) 
		{
			EnsureValidConfigurationWithUser (user);

			var result = await SendJsonAsync (user, HttpMethod.Post, "/users/unsubscribe", timeout, ct, new JsonSerializerSettings {
				NullValueHandling = NullValueHandling.Ignore });
		}

		void EnsureValidConfigurationWithUser(PushUser user)
		{
			if (user == null) {
				throw new ArgumentNullException ("user");
			}

			if (String.IsNullOrWhiteSpace (AppToken)) {
				throw new InvalidOperationException ("You must provide an app token.");
			}

			// Overwrites the token on the caller's own object with the client's token.
			user.AppToken = AppToken;
		}

		async Task<string> SendJsonAsync (object objectToSerialize, HttpMethod httpMethod, String apiPath, TimeSpan timeout, CancellationToken ct, JsonSerializerSettings jsonSettings = null)
		{
			var jsonString = JsonConvert.SerializeObject (objectToSerialize, jsonSettings);
			var uri = new UriBuilder (API_URL);

			// Replaces any path in API_URL; for example, a subscribe call becomes
			// /api/v1/users/subscribe.
			uri.Path = String.Format ("/api/{0}{1}", API_VERSION, apiPath);
			CVLog.Debug (uri.ToString ());
			var content = new StringContent (jsonString);
			content.Headers.ContentType = MediaTypeHeaderValue.Parse ("application/json");

			var rawContent = default(String);
			using (var httpClient = NewHttpClient(timeout)) {
				HttpResponseMessage res = null;

				// Only POST and PUT are dispatched; the callers here pass one of the two.
				if (httpMethod == HttpMethod.Post) {
					res = await httpClient.PostAsync (uri.ToString(), content, ct);
				} else if (httpMethod == HttpMethod.Put) {
					res = await httpClient.PutAsync (uri.ToString(), content, ct);
				}

				// The body is read before the status check so that HandleError can parse a server
				// error message from it.
				rawContent = await res.Content.ReadAsStringAsync ();
				if (!res.IsSuccessStatusCode) {
					HandleError (rawContent, res);
				}
			}

			return rawContent;
		}

		async Task<T> SendJsonAsync<T>(object objectToSerialize, HttpMethod httpMethod, String apiPath, TimeSpan timeout, CancellationToken ct, JsonSerializerSettings jsonSettings = null)
		{
			var rawContent = await SendJsonAsync (objectToSerialize, httpMethod, apiPath, timeout, ct, jsonSettings);
			return JsonConvert.DeserializeObject<T> (rawContent);
		}

		/// <summary>
		/// If the body parses, its message becomes the thrown exception. If parsing or reading
		/// Message fails, EnsureSuccessStatusCode throws an HttpRequestException for the failed
		/// status instead, so the final throw is reached only on the parsed path.
		/// </summary>
		void HandleError (string rawContent, HttpResponseMessage res)
		{
			var exception = default(Exception);
			try {
				var error = JsonConvert.DeserializeObject<PushError>(rawContent);
				exception = new Exception(error.Message);
			} catch (Exception) {
				res.EnsureSuccessStatusCode ();
			}
			throw exception;
		}

		HttpClient NewHttpClient (TimeSpan timeout)
		{
			HttpClient httpClient = null;
			
			if (_httpClientHandler != null) {
				// Passing false means disposing this per-request client leaves the shared handler
				// intact for later requests.
				httpClient = new HttpClient (_httpClientHandler, false);
			} else {
				httpClient = new HttpClient ();
			}
			// Set timeout on the client.
			if (timeout != default(TimeSpan)) {
				// A zero timeout, the parameter default, leaves HttpClient's own default timeout
				// in place.
				httpClient.Timeout = timeout;
			}
			return httpClient;
		}

		#endregion
	}

	/// <summary>
	/// Shape of the JSON error body that HandleError reads.
	/// </summary>
	[DataContract]
	public class PushError 
	{
		[DataMember (Name = "message")]
		public string Message { get; set; }
	}
}
