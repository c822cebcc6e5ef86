// Stand-in for the push server (https://push-api.example): subscribes, updates and unsubscribes push users, kept in received/push_users.json.
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace Aggregator
{
	public sealed class PushApi
	{
		const string UsersFile = "push_users.json";
		readonly Store _store;

		public PushApi (Store store, Routes routes)
		{
			_store = store;
			routes.Add (HostKind.Push, "POST", "/api/v1/users/subscribe", Subscribe);
			routes.Add (HostKind.Push, "PUT", "/api/v1/users/update/(?<uid>-?\\d+)", Update);
			routes.Add (HostKind.Push, "POST", "/api/v1/users/unsubscribe", Unsubscribe);
		}

		/// <summary>The posted user, or an error when its app_token is not one of push.json's apps.</summary>
		async Task<(JsonObject, IResult)> User (Req r)
		{
			var user = (await JsonNode.ParseAsync (r.Context.Request.Body)).AsObject ();
			var token = Store.Str (user, "app_token");
			if (!Store.List (_store.Load ("push"), "apps").Any (a => Store.Str (a, "app_token") == token))
				return (user, Routes.Error (401, "Unknown app token " + token));
			return (user, null);
		}

		/// <summary>A device already subscribed to the app keeps its user_id; a new one gets the next id.</summary>
		async Task<IResult> Subscribe (Req r)
		{
			var (user, error) = await User (r);
			if (error != null)
				return error;
			if (string.IsNullOrEmpty (Store.Str (user, "user_token")))
				return Routes.Error (400, "user_token is required");
			var saved = _store.Update (UsersFile, users => {
				var old = users.FirstOrDefault (u => Store.Str (u, "device_id") == Store.Str (user, "device_id") && Store.Str (u, "app_token") == Store.Str (user, "app_token"));
				user ["user_id"] = old != null ? Store.Long (old, "user_id") : users.Select (u => Store.Long (u, "user_id")).DefaultIfEmpty (0).Max () + 1;
				user ["IsRegistered"] = true;
				if (old != null)
					users.Remove (old);
				users.Add (user.DeepClone ());
				return user;
			});
			return Routes.Json (saved);
		}

		/// <summary>Lays the sent fields over the stored user of that id.</summary>
		async Task<IResult> Update (Req r)
		{
			var (user, error) = await User (r);
			if (error != null)
				return error;
			var saved = _store.Update (UsersFile, users => {
				var old = users.FirstOrDefault (u => Store.Str (u, "user_id") == r ["uid"])?.AsObject ();
				if (old != null) {
					foreach (var kv in user.Where (kv => kv.Key != "user_id").ToList ())
						old [kv.Key] = kv.Value?.DeepClone ();
				}
				return old?.DeepClone ();
			});
			return saved == null ? Routes.Error (404, "Unknown user " + r ["uid"]) : Routes.Json (saved);
		}

		/// <summary>Removes the user by user_id, or by user_token for a user the app never got an id for.</summary>
		async Task<IResult> Unsubscribe (Req r)
		{
			var (user, error) = await User (r);
			if (error != null)
				return error;
			var removed = _store.Update (UsersFile, users => {
				var old = users.FirstOrDefault (u => Store.Long (user, "user_id") > 0 ? Store.Str (u, "user_id") == Store.Str (user, "user_id")
					: Store.Str (u, "user_token") == Store.Str (user, "user_token") && Store.Str (u, "app_token") == Store.Str (user, "app_token"));
				users.Remove (old);
				return old;
			});
			return removed == null ? Routes.Error (404, "Unknown user") : Routes.Json (new JsonObject { ["message"] = "Unsubscribed" });
		}
	}
}
