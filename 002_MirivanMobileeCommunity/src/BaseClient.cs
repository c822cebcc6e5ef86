/*
 * Wraps HttpClient for calls to the aggregator service. Each request builds a new client with a
 * base address, a timeout and app, language and device-type headers, then disposes it once the
 * call returns. Get runs on a thread-pool task and blocks on the results. It copies the status
 * code and body bytes into a BaseClientHttpResponse, which callers check and decode. Post returns
 * the raw HttpResponseMessage instead.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public static class BaseClient
	{
		/// <summary>
		/// Fallback used whenever a caller passes default(TimeSpan), which is zero.
		/// </summary>
		static TimeSpan _timeout = TimeSpan.FromSeconds(20);

		public static async Task<HttpResponseMessage> Post(string path, HttpContent content, TimeSpan timeout = default(TimeSpan))
		{
			// Response object 
			HttpResponseMessage response = null;

			// Client
			using (HttpClient client = GetHttpClient(timeout)) {
				CVLog.Info($"Post {path}");
				// Path.Combine returns the second argument alone when it is rooted, so
				// "/api/v1/stats" is sent as-is and resolved against BaseAddress.
				response = await client.PostAsync(Path.Combine(CVAppSettings.Urls.Aggregator, path), content);
			}

			// Return the response
			return response;
		}

		public static async Task<BaseClientHttpResponse> Get(string path, TimeSpan timeout = default(TimeSpan))
		{
			// Launch the task
			return await Task.Run(() => {
				// Response object 
				HttpResponseMessage response = null;

				// Client
				using (HttpClient client = GetHttpClient(timeout)) {
					CVLog.Info($"Get {path}");
					// A relative path resolves against BaseAddress; an absolute URL, like the one
					// CircuitClient builds, replaces it.
					response = client.GetAsync(path).Result;
				}

				// Create the BaseClientHttpResponse
				BaseClientHttpResponse baseResponse = new BaseClientHttpResponse() {
					StatusCode = response.StatusCode,
					Bytes = response.Content.ReadAsByteArrayAsync().Result,
				};

				// Return the response
				return baseResponse;
			});
		}

		static HttpClient GetHttpClient(TimeSpan timeout)
		{
			// A zero timeout becomes the 20-second default.
			if (timeout == default(TimeSpan)) {
				timeout = _timeout;
			}
			var client = new HttpClient() {
				BaseAddress = new Uri(CVAppSettings.Urls.Aggregator),
				Timeout = timeout,
			};
			client.DefaultRequestHeaders.Add("X-ecommunity-appid", CVAppSettings.App.AppId);
			client.DefaultRequestHeaders.Add("Accept-Language", i18nNet.i18n.PreferredLanguage);
			client.DefaultRequestHeaders.Add("X-Device-Type", DeviceType.CurrentDeviceType);
			return client;
		}
	}

	/// <summary>
	/// The HTTP response
	/// </summary>
	public class BaseClientHttpResponse
	{
		public byte[] Bytes {
			get;
			set;
		}

		public HttpStatusCode StatusCode {
			get;
			set;
		}

		public bool IsSuccessStatusCode {
			// Any code below 400 counts as success, including 3xx.
			get => (int)StatusCode < 400;
		}

		public void EnsureSuccessStatusCode()
		{
			if ((int)StatusCode >= 400) {
				throw new Exception("HTTP exception status code : " + StatusCode);
			}
		}

		public string ContentAsString(Encoding encoding = null)
		{
			// UTF-8 is the default when no encoding is given.
			encoding = encoding ?? Encoding.UTF8;
			return encoding.GetString(Bytes);
		}
	}
}
