// Stand-in for the tour host (Urls.Tour): circuits with their steps and games, their zips and tiles, totems and incident reports.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace Aggregator
{
	public sealed class TourApi
	{
		readonly Store _store;

		public TourApi (Store store, Routes routes)
		{
			_store = store;
			var h = HostKind.Tour;
			routes.Add (h, "GET", "/api/v3/circuits", r => Circuits (r, null));
			routes.Add (h, "GET", "/api/v3/circuits/(?<cid>[^/]+)", r => Circuits (r, r ["cid"]));
			routes.Add (h, "GET", "/api/v3/circuits/(?<cid>[^/]+)/resources_zip", ResourcesZip);
			routes.Add (h, "GET", "/Data/Tiles/(?<cid>[^/]+)\\.zip", r => FolderZip ("tiles", r ["cid"]));
			routes.Add (h, "GET", "/packages/(?<name>[^/]+)\\.zip", r => FolderZip ("packages", r ["name"]));
			routes.Add (h, "GET", "/api/v3/totems", Totems);
			routes.Add (h, "GET", "/api/v3/totems/(?<pid>-?\\d+)", Totem);
			routes.Add (h, "POST", "/api/v3/incidents/report", Incident);
		}

		/// <summary>A circuit and everything hanging from it, as the circuits endpoint answers.</summary>
		sealed class Tour
		{
			public List<JsonNode> Circuits, Steps, Actions, Locations, Markers, Folders;
		}

		/// <summary>The circuits (all, or the one with id), beta ones only when includeBeta, with what hangs from them.</summary>
		Tour Select (string id, bool includeBeta)
		{
			var file = _store.Load ("circuits");
			var t = new Tour ();
			t.Circuits = Store.List (file, "circuits").Where (c => (includeBeta || !Store.Bool (c, "beta")) && (id == null || Store.Str (c, "id") == id)).ToList ();
			var ids = t.Circuits.Select (c => Store.Str (c, "id")).ToHashSet ();
			t.Steps = Store.List (file, "steps").Where (s => ids.Contains (Store.Str (s, "circuit_id"))).ToList ();
			t.Folders = Store.List (file, "encyclopedias").Where (f => ids.Contains (Store.Str (f, "circuit_id"))).ToList ();
			var stepIds = t.Steps.Select (s => Store.Str (s, "id")).ToHashSet ();
			var folderIds = t.Folders.Select (f => Store.Str (f, "id")).ToHashSet ();
			t.Actions = Store.List (file, "actions").Where (a => stepIds.Contains (Store.Str (a, "step_id")) || folderIds.Contains (Store.Str (a, "encyclopedia_folder_id"))).ToList ();
			t.Locations = Store.List (file, "locations").Where (l => Store.List (l, "steps_ids").Any (s => stepIds.Contains (s.GetValue<string> ()))).ToList ();
			var locationIds = t.Locations.Select (l => Store.Str (l, "id")).ToHashSet ();
			t.Markers = Store.List (file, "markers").Where (m => locationIds.Contains (Store.Str (m, "location_id"))).ToList ();
			return t;
		}

		/// <summary>The URLs a circuit's preload keeps: its gallery and thumbnail, its steps' thumbnails and their games' pictures and sounds.</summary>
		IEnumerable<string> ResourceUrls (JsonNode circuit, Tour t)
		{
			var urls = Store.List (circuit, "gallery").Select (g => g.GetValue<string> ()).Append (Store.Str (circuit, "thumbnail_url")).ToList ();
			foreach (var step in t.Steps.Where (s => Store.Str (s, "circuit_id") == Store.Str (circuit, "id"))) {
				urls.Add (Store.Str (step, "thumbnail_url"));
				foreach (var action in t.Actions.Where (a => Store.Str (a, "step_id") == Store.Str (step, "id"))) {
					urls.Add (Store.Str (action, "picture_url"));
					var data = action ["data"] as JsonObject;
					switch (Store.Long (action, "type")) {
					case 3: urls.Add (Store.Str (action, "data")); break;
					case 13: urls.Add (Store.Str (data, "PictureUrl")); urls.Add (Store.Str (data, "SoundUrl")); break;
					case 14: urls.AddRange (Store.List (data, "pictures").Select (p => p.GetValue<string> ())); break;
					}
				}
			}
			return urls;
		}

		IResult Circuits (Req r, string id)
		{
			var t = Select (id, r.Flag ("include_beta"));
			if (id != null && t.Circuits.Count == 0)
				return Routes.Error (404, "Unknown circuit " + id);
			var circuits = t.Circuits.Select (c => {
				var o = Store.Out (c, r.Lang);
				o ["last_update_time"] ??= Store.Long (c, "updated_at");
				o ["resources_size"] = _store.CacheEntries (ResourceUrls (c, t)).Sum (e => new FileInfo (e.Item2).Length);
				return (JsonNode)o;
			});
			return Routes.Json (new JsonObject {
				["circuits"] = new JsonArray (circuits.ToArray ()),
				["steps"] = Store.Outs (t.Steps, r.Lang),
				["actions"] = Store.Outs (t.Actions, r.Lang),
				["locations"] = Store.Outs (t.Locations, r.Lang),
				["markers"] = Store.Outs (t.Markers, r.Lang),
				["encyclopedias"] = Store.Outs (t.Folders, r.Lang),
			});
		}

		IResult ResourcesZip (Req r)
		{
			var t = Select (r ["cid"], true);
			if (t.Circuits.Count == 0)
				return Routes.Error (404, "Unknown circuit " + r ["cid"]);
			return Results.File (Store.Zip (_store.CacheEntries (ResourceUrls (t.Circuits [0], t))), "application/zip", r ["cid"] + ".zip");
		}

		IResult FolderZip (string folder, string name)
		{
			var dir = Store.Inside (Path.Combine (_store.DataDir, folder), name);
			return dir != null && Directory.Exists (dir)
				? Results.File (Store.Zip (Store.FolderEntries (dir)), "application/zip", name + ".zip")
				: Routes.Error (404, $"No {folder} for {name}");
		}

		/// <summary>Totems of a category (or all); those tied to a circuit only with include_circuit_totems=true.</summary>
		IResult Totems (Req r)
		{
			var file = _store.Load ("totems");
			var category = r.Query ("category");
			var totems = Store.List (file, "totems").Where (t => (category == null || Store.List (t, "categories").Any (c => c.GetValue<string> () == category))
				&& (r.Flag ("include_circuit_totems") || Store.Str (t, "circuit_id") == null)).ToList ();
			var ids = totems.Select (t => Store.Str (t, "id")).ToHashSet ();
			return Routes.Json (new JsonObject {
				["totems"] = Store.Outs (totems, r.Lang),
				["actions"] = Store.Outs (Store.List (file, "actions").Where (a => ids.Contains (Store.Str (a, "totem_id"))), r.Lang),
				["markers"] = Store.Outs (Store.List (file, "markers").Where (m => ids.Contains (Store.Str (m, "location_id"))), r.Lang),
				["locations"] = Store.Outs (Store.List (file, "locations").Where (l => ids.Contains (Store.Str (l, "id"))), r.Lang),
			});
		}

		/// <summary>The totem whose marker has this physical id and technology (type); a totem's markers carry its id as location_id.</summary>
		IResult Totem (Req r)
		{
			var file = _store.Load ("totems");
			var marker = Store.List (file, "markers").FirstOrDefault (m => Store.Str (m, "physical_id") == r ["pid"] && Store.Str (m, "technology_type") == (r.Query ("type") ?? "0"));
			var id = Store.Str (marker, "location_id");
			var totem = Store.List (file, "totems").FirstOrDefault (t => id != null && Store.Str (t, "id") == id);
			if (totem == null)
				return Routes.Error (404, $"No totem with physical id {r ["pid"]} and type {r.Query ("type")}");
			return Routes.Json (new JsonObject {
				["tag"] = Store.Out (totem, r.Lang),
				["actions"] = Store.Outs (Store.List (file, "actions").Where (a => Store.Str (a, "totem_id") == id), r.Lang),
				["markers"] = Store.Outs (Store.List (file, "markers").Where (m => Store.Str (m, "location_id") == id), r.Lang),
			});
		}

		/// <summary>Keeps the report zip (payload.json and attachments) under received/incidents/.</summary>
		Task<IResult> Incident (Req r)
		{
			return AggregatorApi.ReceiveZip (_store, r, "payload.json", "incidents", "Report received");
		}
	}
}
