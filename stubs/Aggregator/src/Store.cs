// Stand-in for the content servers' storage: reads the hand-editable data folder on every request and keeps what the app sends in the received folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;

namespace Aggregator
{
	public sealed class Store
	{
		/// <summary>Keys the data files keep for the server's own use; never sent.</summary>
		static readonly string[] Bookkeeping = { "created_at", "updated_at", "i18n", "items_reset_at" };

		/// <summary>"@-3d 18:00" = today's local midnight minus three days, plus 18:00, as unix seconds.</summary>
		static readonly Regex RelativeTime = new Regex (@"^@([+-]?\d+)d(?: (\d{1,2}):(\d{2}))?$");

		/// <summary>Folders served as plain files under the same path on the aggregator and tour hosts.</summary>
		public static readonly string[] StaticFolders = { "images", "media", "pages", "kml" };

		public static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions {
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
		};

		static int _counter;
		readonly object _lock = new object ();

		public Store (string dataDir, string receivedDir)
		{
			DataDir = dataDir;
			ReceivedDir = receivedDir;
			Directory.CreateDirectory (receivedDir);
		}

		public string DataDir { get; }
		public string ReceivedDir { get; }

		public static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds ();

		public JsonObject Load (string name)
		{
			return JsonNode.Parse (File.ReadAllText (Path.Combine (DataDir, name + ".json"))).AsObject ();
		}

		public static IEnumerable<JsonNode> List (JsonNode file, string key)
		{
			return (file? [key] as JsonArray ?? new JsonArray ()).Where (n => n != null);
		}

		/// <summary>A value as text: "st1" for a string, "3" for a number, null when absent.</summary>
		public static string Str (JsonNode n, string key)
		{
			return n? [key] is JsonValue v ? (v.TryGetValue<string> (out var s) ? s : v.ToJsonString ()) : null;
		}

		public static long Long (JsonNode n, string key)
		{
			return n? [key] is JsonValue v && v.TryGetValue<long> (out var l) ? l : 0;
		}

		public static bool Bool (JsonNode n, string key)
		{
			return n? [key] is JsonValue v && v.TryGetValue<bool> (out var b) && b;
		}

		/// <summary>
		/// The record as the app reads it: the translation for lang laid over it, bookkeeping keys
		/// dropped, relative times resolved and an action's structured data turned into its JSON string.
		/// </summary>
		public static JsonObject Out (JsonNode record, string lang)
		{
			var o = record.DeepClone ().AsObject ();
			if (lang != null && o ["i18n"]? [lang] is JsonObject tr) {
				foreach (var kv in tr)
					o [kv.Key] = kv.Value?.DeepClone ();
			}
			foreach (var key in Bookkeeping)
				o.Remove (key);
			Resolve (o);
			if (o ["data"] is JsonObject || o ["data"] is JsonArray)
				o ["data"] = o ["data"].ToJsonString (JsonOptions);
			return o;
		}

		public static JsonArray Outs (IEnumerable<JsonNode> records, string lang)
		{
			return new JsonArray (records.Select (r => (JsonNode)Out (r, lang)).ToArray ());
		}

		static void Resolve (JsonNode n)
		{
			if (n is JsonObject o) {
				foreach (var kv in o.ToList ()) {
					if (Relative (kv.Value) is long t)
						o [kv.Key] = t;
					else
						Resolve (kv.Value);
				}
			} else if (n is JsonArray a) {
				for (int i = 0; i < a.Count; i++) {
					if (Relative (a [i]) is long t)
						a [i] = t;
					else
						Resolve (a [i]);
				}
			}
		}

		static long? Relative (JsonNode n)
		{
			if (!(n is JsonValue v) || !v.TryGetValue<string> (out var s))
				return null;
			var m = RelativeTime.Match (s);
			if (!m.Success)
				return null;
			var t = DateTime.Today.AddDays (int.Parse (m.Groups [1].Value));
			if (m.Groups [2].Success)
				t = t.AddHours (int.Parse (m.Groups [2].Value)).AddMinutes (int.Parse (m.Groups [3].Value));
			return new DateTimeOffset (t).ToUnixTimeSeconds ();
		}

		/// <summary>
		/// Adds to created/updated the records of file[key] that changed after since (created_at
		/// decides which), and to deleted the ids of its "deleted" entries removed after since.
		/// Empty lists are left out, so the app sees no change for them.
		/// </summary>
		public static void Diff (JsonObject file, string key, long since, Func<JsonNode, bool> keep, string lang,
			JsonObject created, JsonObject updated, JsonObject deleted)
		{
			var records = List (file, key).Where (keep).ToList ();
			Add (created, key, Outs (records.Where (r => Long (r, "created_at") > since), lang));
			Add (updated, key, Outs (records.Where (r => Long (r, "created_at") <= since && Long (r, "updated_at") > since), lang));
			Add (deleted, key, new JsonArray (List (file, "deleted").Where (keep).Where (d => Long (d, "deleted_at") > since)
				.Select (d => (JsonNode)Str (d, "id")).ToArray ()));
		}

		static void Add (JsonObject target, string key, JsonArray list)
		{
			if (list.Count > 0)
				target [key] = list;
		}

		/// <summary>The data file a URL of the aggregator or tour host points to, or null.</summary>
		public string LocalFile (string url)
		{
			if (!Uri.TryCreate (url, UriKind.Absolute, out var uri) || !Routes.HostGroup (uri.Host).HasValue)
				return null;
			var parts = uri.AbsolutePath.TrimStart ('/').Split ('/', 2);
			if (parts.Length < 2 || !StaticFolders.Contains (parts [0]))
				return null;
			var path = Inside (Path.Combine (DataDir, parts [0]), Uri.UnescapeDataString (parts [1]));
			return path != null && File.Exists (path) ? path : null;
		}

		/// <summary>dir/relative when it stays inside dir, else null.</summary>
		public static string Inside (string dir, string relative)
		{
			var root = Path.GetFullPath (dir) + Path.DirectorySeparatorChar;
			var path = Path.GetFullPath (Path.Combine (root, relative));
			return path.StartsWith (root, StringComparison.Ordinal) ? path : null;
		}

		/// <summary>
		/// The file name an image cache keeps a URL under: the lower-case hex MD5 of the URL and the extension of its path. Zips
		/// of item and circuit resources name their entries this way.
		/// </summary>
		public static string CacheName (string url)
		{
			return Convert.ToHexStringLower (MD5.HashData (Encoding.UTF8.GetBytes (url))) + Path.GetExtension (new Uri (url).AbsolutePath);
		}

		/// <summary>Zip entries for the URLs that point to data files, named by CacheName.</summary>
		public IEnumerable<(string, string)> CacheEntries (IEnumerable<string> urls)
		{
			return urls.Where (u => u != null).Distinct ().Select (u => (CacheName (u), LocalFile (u))).Where (e => e.Item2 != null);
		}

		public static IEnumerable<(string, string)> FolderEntries (string dir)
		{
			return Directory.EnumerateFiles (dir, "*", SearchOption.AllDirectories).OrderBy (p => p, StringComparer.Ordinal)
				.Select (p => (Path.GetRelativePath (dir, p).Replace ('\\', '/'), p));
		}

		public static byte[] Zip (IEnumerable<(string name, string path)> entries)
		{
			var ms = new MemoryStream ();
			using (var zip = new ZipArchive (ms, ZipArchiveMode.Create, true)) {
				foreach (var (name, path) in entries)
					zip.CreateEntryFromFile (path, name);
			}
			return ms.ToArray ();
		}

		/// <summary>Every http URL among the string values of the records.</summary>
		public static IEnumerable<string> Urls (IEnumerable<JsonNode> records)
		{
			foreach (var n in records) {
				if (n is JsonObject o) {
					foreach (var u in Urls (o.Select (kv => kv.Value)))
						yield return u;
				} else if (n is JsonArray a) {
					foreach (var u in Urls (a))
						yield return u;
				} else if (n is JsonValue v && v.TryGetValue<string> (out var s) && s.StartsWith ("http", StringComparison.Ordinal)) {
					yield return s;
				}
			}
		}

		/// <summary>A new file name under received/folder, unique and in arrival order.</summary>
		public string NewReceivedPath (string folder, string suffix)
		{
			var dir = Path.Combine (ReceivedDir, folder);
			Directory.CreateDirectory (dir);
			var name = $"{DateTime.UtcNow:yyyyMMdd-HHmmss}-{Interlocked.Increment (ref _counter):D4}{suffix}";
			return Path.Combine (dir, name);
		}

		/// <summary>Runs change on the received JSON file name (an array, created empty) and saves it.</summary>
		public JsonNode Update (string name, Func<JsonArray, JsonNode> change)
		{
			lock (_lock) {
				var path = Path.Combine (ReceivedDir, name);
				var list = File.Exists (path) ? JsonNode.Parse (File.ReadAllText (path)).AsArray () : new JsonArray ();
				var result = change (list);
				File.WriteAllText (path, list.ToJsonString (new JsonSerializerOptions (JsonOptions) { WriteIndented = true }));
				return result;
			}
		}

		public void Append (string name, IEnumerable<JsonNode> lines)
		{
			lock (_lock)
				File.AppendAllLines (Path.Combine (ReceivedDir, name), lines.Select (l => l.ToJsonString (JsonOptions)));
		}
	}
}
