// Stand-in for Android.Webkit.WebResourceResponse (Android host): a response a web view client serves itself.
using System.Collections.Generic;
using System.IO;

namespace Android.Webkit
{
	public class WebResourceResponse : Java.Lang.Object
	{
		public WebResourceResponse (string mimeType, string encoding, Stream data) : this (mimeType, encoding, 200, "OK", null, data)
		{
		}

		/// <summary>
		/// Unlike Android, no throw for a 3xx status, one outside 100–599, or an empty reason.
		/// </summary>
		public WebResourceResponse (string mimeType, string encoding, int statusCode, string reasonPhrase, IDictionary<string, string> responseHeaders, Stream data)
		{
			MimeType = mimeType;
			Encoding = encoding;
			StatusCode = statusCode;
			ReasonPhrase = reasonPhrase;
			ResponseHeaders = responseHeaders;
			Data = data;
		}

		public string MimeType { get; private set; }
		public string Encoding { get; private set; }
		public int StatusCode { get; private set; }
		public string ReasonPhrase { get; private set; }
		public IDictionary<string, string> ResponseHeaders { get; private set; }
		public Stream Data { get; private set; }
	}
}
