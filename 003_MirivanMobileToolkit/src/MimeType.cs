using System.Collections.Generic;

namespace Mirivan.Mobile.Toolkit
{
	/// <summary>
	/// The MIME type of a file from its extension (with or without the dot, any case); unknown
	/// extensions give "application/octet-stream".
	/// </summary>
	public static class MimeType
	{
		static readonly Dictionary<string, string> Types = new Dictionary<string, string> {
			{ "html", "text/html" }, { "htm", "text/html" }, { "css", "text/css" }, { "js", "application/javascript" },
			{ "json", "application/json" }, { "xml", "text/xml" }, { "txt", "text/plain" }, { "pdf", "application/pdf" },
			{ "png", "image/png" }, { "jpg", "image/jpeg" }, { "jpeg", "image/jpeg" }, { "gif", "image/gif" }, { "svg", "image/svg+xml" },
			{ "mp3", "audio/mpeg" }, { "wav", "audio/wav" }, { "m4a", "audio/mp4" }, { "mp4", "video/mp4" },
			{ "zip", "application/zip" }, { "kml", "application/vnd.google-earth.kml+xml" }
		};

		public static string FromExtension (string extension)
		{
			string type;
			var key = (extension ?? "").TrimStart ('.').ToLowerInvariant ();
			return Types.TryGetValue (key, out type) ? type : "application/octet-stream";
		}
	}
}
