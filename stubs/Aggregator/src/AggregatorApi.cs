// Stand-in for the aggregator host (Urls.Aggregator): app resources, services, items, forms, uploads, devices and stats.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;

namespace Aggregator
{
	public sealed class AggregatorApi
	{
		readonly Store _store;

		public AggregatorApi (Store store, Routes routes)
		{
			_store = store;
			var h = HostKind.Aggregator;
			routes.Add (h, "GET", "/api/v1/app/resources", AppResources);
			routes.Add (h, "GET", "/api/v1/app/resources_zip", r => Results.File (Store.Zip (Store.FolderEntries (ResourcesDir)), "application/zip", "resources.zip"));
			routes.Add (h, "GET", "/api/v1/services", Services);
			routes.Add (h, "GET", "/api/v1/services_diff", ServicesDiff);
			routes.Add (h, "GET", "/api/v1/services_zip", r => ItemsZip (_ => true, 0));
			routes.Add (h, "GET", "/api/v1/services/(?<sid>[^/]+)/items", Items);
			routes.Add (h, "GET", "/api/v1/services/(?<sid>[^/]+)/items_diff", ItemsDiff);
			routes.Add (h, "GET", "/api/v1/services/(?<sid>[^/]+)/items_zip", r => ServiceItemsZip (r, 0));
			routes.Add (h, "GET", "/api/v1/services/(?<sid>[^/]+)/items_diff_zip", r => ServiceItemsZip (r, r.Since));
			routes.Add (h, "GET", "/api/v1/services/(?<sid>[^/]+)/items/(?<iid>[^/]+)", Item);
			routes.Add (h, "GET", "/api/v1/items", ItemByFlashId);
			routes.Add (h, "GET", "/api/v1/urls", r => Routes.Json (new JsonArray (Store.Urls (Catalogue (r.Lang).SelectMany (kv => kv.Value)).Distinct ()
				.Select (u => (JsonNode)u).ToArray ())));
			routes.Add (h, "GET", "/api/v1/forms/(?<fid>[^/]+)", Form);
			routes.Add (h, "POST", "/api/v1/forms/(?<fid>[^/]+)/send_response", FormResponse);
			routes.Add (h, "POST", "/api/v1/like_factory", LikeFactory);
			routes.Add (h, "POST", "/api/v1/devices", Devices);
			routes.Add (h, "POST", "/api/v1/stats", Stats);
			routes.Add (h, "GET", "/received/?", r => Routes.Json (new JsonArray (Store.FolderEntries (_store.ReceivedDir)
				.Where (e => e.Item1 != Certificates.CaKeyFile).Select (e => (JsonNode)e.Item1).ToArray ())));
			routes.Add (h, "GET", "/received/(?<path>.+)", r => Store.Inside (_store.ReceivedDir, r ["path"]) is string p && File.Exists (p) && p != Path.Combine (_store.ReceivedDir, Certificates.CaKeyFile)
				? Results.File (p, ContentType (p)) : Routes.Error (404, "Nothing received under " + r ["path"]));
			routes.Add (null, "GET", "/(?<folder>" + string.Join ("|", Store.StaticFolders) + ")/(?<file>.+)", StaticFile);
		}

		string ResourcesDir => Path.Combine (_store.DataDir, "resources");

		IResult StaticFile (Req r)
		{
			var path = Store.Inside (Path.Combine (_store.DataDir, r ["folder"]), r ["file"]);
			return path != null && File.Exists (path) ? Results.File (path, ContentType (path)) : Routes.Error (404, "No file " + r ["folder"] + "/" + r ["file"]);
		}

		static readonly FileExtensionContentTypeProvider ContentTypes = new FileExtensionContentTypeProvider ();

		public static string ContentType (string path)
		{
			return ContentTypes.TryGetContentType (path, out var type) ? type : "application/octet-stream";
		}

		/// <summary>204 when neither app.json nor a resource file changed since since_date.</summary>
		IResult AppResources (Req r)
		{
			var app = _store.Load ("app");
			var changedAt = Math.Max (Store.Long (app, "updated_at"), Directory.EnumerateFiles (ResourcesDir, "*", SearchOption.AllDirectories)
				.Select (f => new DateTimeOffset (File.GetLastWriteTimeUtc (f)).ToUnixTimeSeconds ()).DefaultIfEmpty (0).Max ());
			if (r.Since > 0 && changedAt <= r.Since)
				return Results.StatusCode (204);
			var o = Store.Out (app, r.Lang);
			o ["server_date"] = Store.Now;
			return Routes.Json (o);
		}

		/// <summary>Items, filters and actions of every service (or of the services keep accepts).</summary>
		Dictionary<string, JsonArray> Catalogue (string lang, Func<string, bool> keep = null)
		{
			keep ??= _ => true;
			var items = Store.List (_store.Load ("items"), "items").Where (i => keep (Store.Str (i, "service_id"))).ToList ();
			var itemIds = items.Select (i => Store.Str (i, "id")).ToHashSet ();
			return new Dictionary<string, JsonArray> {
				["services"] = Store.Outs (Store.List (_store.Load ("services"), "services").Where (s => keep (Store.Str (s, "id"))), lang),
				["items"] = Store.Outs (items, lang),
				["filters"] = Store.Outs (Store.List (_store.Load ("filters"), "filters").Where (f => keep (Store.Str (f, "service_id"))), lang),
				["actions"] = Store.Outs (Store.List (_store.Load ("actions"), "actions").Where (a => itemIds.Contains (Store.Str (a, "item_id"))), lang),
			};
		}

		IResult Services (Req r)
		{
			var all = Catalogue (r.Lang);
			var o = new JsonObject { ["services"] = all ["services"] };
			if (r.Flag ("include_items")) {
				foreach (var key in new [] { "items", "filters", "actions" })
					o [key] = all [key];
			}
			o ["server_date"] = Store.Now;
			return Routes.Json (o);
		}

		IResult ServicesDiff (Req r)
		{
			JsonObject created = new (), updated = new (), deleted = new ();
			Store.Diff (_store.Load ("services"), "services", r.Since, _ => true, r.Lang, created, updated, deleted);
			if (r.Flag ("include_items")) {
				foreach (var key in new [] { "items", "filters", "actions" })
					Store.Diff (_store.Load (key), key, r.Since, _ => true, r.Lang, created, updated, deleted);
			}
			return Routes.Json (new JsonObject { ["created"] = created, ["updated"] = updated, ["deleted"] = deleted, ["server_date"] = Store.Now });
		}

		JsonNode Service (string id)
		{
			return Store.List (_store.Load ("services"), "services").FirstOrDefault (s => Store.Str (s, "id") == id);
		}

		IResult Items (Req r)
		{
			if (Service (r ["sid"]) == null)
				return Routes.Error (404, "Unknown service " + r ["sid"]);
			var all = Catalogue (r.Lang, sid => sid == r ["sid"]);
			return Routes.Json (new JsonObject { ["items"] = all ["items"], ["filters"] = all ["filters"], ["actions"] = all ["actions"], ["server_date"] = Store.Now });
		}

		/// <summary>delete_all when since_date is older than the service's items_reset_at: the app then gets the whole list as created.</summary>
		IResult ItemsDiff (Req r)
		{
			var sid = r ["sid"];
			var service = Service (sid);
			if (service == null)
				return Routes.Error (404, "Unknown service " + sid);
			var items = _store.Load ("items");
			var itemService = Store.List (items, "items").ToDictionary (i => Store.Str (i, "id"), i => Store.Str (i, "service_id"));
			Func<JsonNode, bool> ofService = n => Store.Str (n, "service_id") == sid;
			Func<JsonNode, bool> actionOfService = a => (Store.Str (a, "item_id") is string iid ? itemService.GetValueOrDefault (iid) : Store.Str (a, "service_id")) == sid;
			var deleteAll = r.Since < Store.Long (service, "items_reset_at");
			var since = deleteAll ? long.MinValue : r.Since;
			JsonObject created = new (), updated = new (), deleted = new ();
			Store.Diff (items, "items", since, ofService, r.Lang, created, updated, deleted);
			Store.Diff (_store.Load ("filters"), "filters", since, ofService, r.Lang, created, updated, deleted);
			Store.Diff (_store.Load ("actions"), "actions", since, actionOfService, r.Lang, created, updated, deleted);
			if (deleteAll)
				deleted.Clear ();
			return Routes.Json (new JsonObject { ["created"] = created, ["updated"] = updated, ["deleted"] = deleted, ["delete_all"] = deleteAll, ["server_date"] = Store.Now });
		}

		/// <summary>The pictures of the items of the services keep accepts, changed after since, as cache files.</summary>
		IResult ItemsZip (Func<string, bool> keep, long since)
		{
			var items = Store.List (_store.Load ("items"), "items").Where (i => keep (Store.Str (i, "service_id")) && Store.Long (i, "updated_at") > since);
			return Results.File (Store.Zip (_store.CacheEntries (Store.Urls (items))), "application/zip", "items.zip");
		}

		IResult ServiceItemsZip (Req r, long since)
		{
			return Service (r ["sid"]) == null ? Routes.Error (404, "Unknown service " + r ["sid"]) : ItemsZip (sid => sid == r ["sid"], since);
		}

		IResult ItemResponse (JsonNode item, string lang)
		{
			var actions = Store.List (_store.Load ("actions"), "actions").Where (a => Store.Str (a, "item_id") == Store.Str (item, "id"));
			return Routes.Json (new JsonObject { ["item"] = Store.Out (item, lang), ["actions"] = Store.Outs (actions, lang) });
		}

		IResult Item (Req r)
		{
			var item = Store.List (_store.Load ("items"), "items").FirstOrDefault (i => Store.Str (i, "id") == r ["iid"] && Store.Str (i, "service_id") == r ["sid"]);
			return item == null ? Routes.Error (404, $"No item {r ["iid"]} in service {r ["sid"]}") : ItemResponse (item, r.Lang);
		}

		/// <summary>technology 0 QR, 1 NFC, 2 BLE match qr_code_id, nfc_id, ble_id; GPS (3) has no flash id.</summary>
		IResult ItemByFlashId (Req r)
		{
			var key = r.Query ("technology") switch { "0" => "qr_code_id", "1" => "nfc_id", "2" => "ble_id", _ => null };
			var flashId = r.Query ("flash_id");
			var item = key == null || string.IsNullOrEmpty (flashId) ? null
				: Store.List (_store.Load ("items"), "items").FirstOrDefault (i => Store.Str (i, key) == flashId);
			return item == null ? Routes.Error (404, $"No item with flash id {flashId} for technology {r.Query ("technology")}") : ItemResponse (item, r.Lang);
		}

		JsonNode FormRecord (JsonObject forms, string id)
		{
			return Store.List (forms, "forms").FirstOrDefault (f => Store.Str (f, "id") == id);
		}

		IResult Form (Req r)
		{
			var forms = _store.Load ("forms");
			var form = FormRecord (forms, r ["fid"]);
			if (form == null)
				return Routes.Error (404, "Unknown form " + r ["fid"]);
			var fields = Store.List (forms, "fields").Where (f => Store.Str (f, "form_id") == r ["fid"]);
			return Routes.Json (new JsonObject { ["form"] = Store.Out (form, r.Lang), ["fields"] = Store.Outs (fields, r.Lang) });
		}

		/// <summary>The uploaded file: the first file of a multipart form, else the whole body.</summary>
		public static async Task<(string name, byte[] bytes)> Upload (HttpContext context)
		{
			var ms = new MemoryStream ();
			string name = null;
			if (context.Request.HasFormContentType) {
				var file = (await context.Request.ReadFormAsync ()).Files.FirstOrDefault ();
				if (file != null) {
					name = Path.GetFileName (file.FileName);
					await file.CopyToAsync (ms);
				}
			} else {
				await context.Request.Body.CopyToAsync (ms);
			}
			return (name, ms.ToArray ());
		}

		/// <summary>The text of the zip's file named entry (in any folder), or null; throws InvalidDataException when bytes are no zip.</summary>
		public static string ZipEntryText (byte[] zip, string entry)
		{
			using var archive = new ZipArchive (new MemoryStream (zip), ZipArchiveMode.Read);
			var e = archive.Entries.FirstOrDefault (x => x.Name == entry);
			if (e == null)
				return null;
			using var reader = new StreamReader (e.Open ());
			return reader.ReadToEnd ();
		}

		/// <summary>Keeps the zip and its response.json under received/forms/&lt;form id&gt;/.</summary>
		async Task<IResult> FormResponse (Req r)
		{
			var fid = r ["fid"];
			if (FormRecord (_store.Load ("forms"), fid) == null)
				return Routes.Error (404, "Unknown form " + fid);
			return await ReceiveZip (_store, r, "response.json", Path.Combine ("forms", fid), "Response received");
		}

		/// <summary>Keeps the uploaded zip under received/folder/ with its JSON entry beside it; 400 when the upload is no zip holding entry.</summary>
		public static async Task<IResult> ReceiveZip (Store store, Req r, string entry, string folder, string message)
		{
			var (_, bytes) = await Upload (r.Context);
			var json = bytes.Length > 0 ? ZipEntryText (bytes, entry) : null;
			if (json == null)
				return Routes.Error (400, "The upload must be a zip holding " + entry);
			JsonNode.Parse (json);
			var path = store.NewReceivedPath (folder, ".zip");
			await File.WriteAllBytesAsync (path, bytes);
			await File.WriteAllTextAsync (Path.ChangeExtension (path, ".json"), json);
			return Routes.Json (new JsonObject { ["message"] = message, ["file"] = Path.GetRelativePath (store.ReceivedDir, path) });
		}

		async Task<IResult> LikeFactory (Req r)
		{
			var (name, bytes) = await Upload (r.Context);
			if (bytes.Length == 0)
				return Routes.Error (400, "No picture uploaded");
			var path = _store.NewReceivedPath ("pictures", "-" + (name ?? "picture.jpg"));
			await File.WriteAllBytesAsync (path, bytes);
			return Routes.Json (new JsonObject { ["message"] = "Picture received", ["file"] = Path.GetRelativePath (_store.ReceivedDir, path) });
		}

		/// <summary>Gives a device without id (or the zero GUID) a new one and keeps it as received/devices/&lt;id&gt;.json.</summary>
		async Task<IResult> Devices (Req r)
		{
			var device = (await JsonNode.ParseAsync (r.Context.Request.Body)).AsObject ();
			if (!Guid.TryParse (Store.Str (device, "id"), out var id) || id == Guid.Empty)
				id = Guid.NewGuid ();
			device ["id"] = id.ToString ();
			var kept = device.DeepClone ().AsObject ();
			kept ["app_id"] = r.Header ("X-ecommunity-appid");
			kept ["received_at"] = Store.Now;
			var dir = Path.Combine (_store.ReceivedDir, "devices");
			Directory.CreateDirectory (dir);
			await File.WriteAllTextAsync (Path.Combine (dir, id + ".json"), kept.ToJsonString (Store.JsonOptions));
			return Routes.Json (device);
		}

		/// <summary>Appends each stat, with its device and app id, as a line of received/stats.jsonl.</summary>
		async Task<IResult> Stats (Req r)
		{
			var body = await JsonNode.ParseAsync (r.Context.Request.Body);
			var deviceId = Store.Str (body, "device_id");
			if (!Guid.TryParse (deviceId, out _) || !(body ["stats"] is JsonArray stats))
				return Routes.Error (400, "Expected {\"device_id\": guid, \"stats\": [...]}");
			var now = Store.Now;
			_store.Append ("stats.jsonl", stats.Where (s => s != null).Select (s => {
				var line = s.DeepClone ().AsObject ();
				line ["device_id"] = deviceId;
				line ["received_at"] = now;
				line ["header_app_id"] = r.Header ("X-ecommunity-appid");
				return (JsonNode)line;
			}));
			return Routes.Json (new JsonObject { ["received"] = stats.Count });
		}
	}
}
