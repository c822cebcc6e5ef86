// Stand-in for the content servers' front doors: picks the host's endpoint for each request by its Host and path.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace Aggregator
{
	public enum HostKind { Aggregator, Tour, Push }

	/// <summary>One request as the endpoints see it.</summary>
	public sealed class Req
	{
		public HttpContext Context;
		public Match Match;

		public string this [string group] => Uri.UnescapeDataString (Match.Groups [group].Value);

		public string Query (string key) => Context.Request.Query [key].FirstOrDefault ();

		public bool Flag (string key) => string.Equals (Query (key), "true", StringComparison.OrdinalIgnoreCase);

		public long Since => long.TryParse (Query ("since_date"), out var s) ? s : 0;

		public string Header (string name) => Context.Request.Headers [name].FirstOrDefault ();

		/// <summary>The primary language of Accept-Language: "en" for "en-US,fr;q=0.5".</summary>
		public string Lang {
			get {
				var first = Header ("Accept-Language")?.Split (',') [0].Split (';') [0].Trim ();
				return string.IsNullOrEmpty (first) ? null : first.Split ('-', '_') [0].ToLowerInvariant ();
			}
		}
	}

	public sealed class Routes
	{
		readonly List<(HostKind? host, string method, Regex path, Func<Req, Task<IResult>> run)> _routes = new ();

		public static HostKind? HostGroup (string host)
		{
			switch (host.ToLowerInvariant ()) {
			case "aggregator.example": return HostKind.Aggregator;
			case "tour.example": return HostKind.Tour;
			case "push-api.example": return HostKind.Push;
			default: return null;
			}
		}

		/// <summary>host null = served on the aggregator and tour hosts alike.</summary>
		public void Add (HostKind? host, string method, string pattern, Func<Req, Task<IResult>> run)
		{
			_routes.Add ((host, method, new Regex ("^" + pattern + "$"), run));
		}

		public void Add (HostKind? host, string method, string pattern, Func<Req, IResult> run)
		{
			Add (host, method, pattern, r => Task.FromResult (run (r)));
		}

		/// <summary>
		/// A known host gets its own endpoints (and the shared files unless it is the push host);
		/// any other host, e.g. 127.0.0.1, is tried against every endpoint in order.
		/// </summary>
		public async Task Handle (HttpContext context)
		{
			var path = Regex.Replace (context.Request.Path.Value ?? "/", "/{2,}", "/");
			var host = HostGroup (context.Request.Host.Host);
			foreach (var route in _routes) {
				var serves = host == null || route.host == host || route.host == null && host != HostKind.Push;
				if (!serves || route.method != context.Request.Method)
					continue;
				var m = route.path.Match (path);
				if (!m.Success)
					continue;
				IResult result;
				try {
					result = await route.run (new Req { Context = context, Match = m });
				} catch (Exception ex) when (ex is System.Text.Json.JsonException || ex is FormatException || ex is InvalidOperationException || ex is System.IO.InvalidDataException) {
					result = Error (400, ex.Message);
				}
				await result.ExecuteAsync (context);
				return;
			}
			await Error (404, $"No endpoint for {context.Request.Method} {context.Request.Host}{path}").ExecuteAsync (context);
		}

		public static IResult Json (JsonNode node, int status = 200)
		{
			return Results.Text (node.ToJsonString (Store.JsonOptions), "application/json; charset=utf-8", null, status);
		}

		/// <summary>The error body the clients read: {"message": "..."}.</summary>
		public static IResult Error (int status, string message)
		{
			return Json (new JsonObject { ["message"] = message }, status);
		}
	}
}
