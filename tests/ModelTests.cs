/*
 * Tests the stored model directly, on the same database file as the phone. The constructor sets
 * the shared context and i18n, creates the database if it is missing and empties every table, so
 * each test starts with no records. The tests sync data from the aggregator server twice, match
 * stored items against filters, and list favourites both from the database and through a view
 * model.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using ActiveRecord.Mobile;
using Android.Content;
using i18nNet;
using Mirivan.Mobile.eCommunity;
using Mirivan.Mobile.Toolkit;
using Xunit;
using Assert = Xunit.Assert;

/// <summary>Items and services as the eCommunity clients store them, filtered and listed.</summary>
public class ModelTests
{
	/// <summary>
	/// This is the file the phone's app uses, so these tests and the device tests share its
	/// records.
	/// </summary>
	static readonly string DbPath = Phone.DatabasePath;

	public ModelTests ()
	{
		// Keeps a context set earlier and creates one only when none is set.
		AndroidContext.SharedContext = AndroidContext.SharedContext ?? new Context ();
		i18n.Context = new Context ();
		i18n.WorkingDirectory = null;
		if (!File.Exists (DbPath))
			ECommunityDatabase.Create (DbPath);
		ActiveModel<Service>.DeleteAll ();
		ActiveModel<Item>.DeleteAll ();
		ActiveModel<Schedule>.DeleteAll ();
		ActiveModel<GameAction>.DeleteAll ();
		ActiveModel<Filter>.DeleteAll ();
		ActiveModel<Settings>.DeleteAll ();
	}

	/// <summary>
	/// Seconds since 1970 UTC. DateTimeOffset takes the local offset for a local DateTime, so local
	/// times convert correctly.
	/// </summary>
	static long Unix (DateTime t) => new DateTimeOffset (t).ToUnixTimeSeconds ();

	/// <summary>
	/// Trims every trailing "}" and appends both timestamps. For instance, "{ \"id\": \"s1\" }"
	/// with 5 and 6 gives "{ \"id\": \"s1\" , \"created_at\": 5, \"updated_at\": 6 }". The object's
	/// own brace must therefore not directly follow another "}".
	/// </summary>
	static string Record (string json, long createdAt, long updatedAt) => json.TrimEnd ('}') + $", \"created_at\": {createdAt}, \"updated_at\": {updatedAt} }}";

	[Fact]
	public void ServicesAndItemsFromTheServerAreStoredReadBackAndFollowTheDiffs ()
	{
		var data = Directory.CreateTempSubdirectory ().FullName;
		// old is two days ago and later is a day ahead, so the second sync's updated_at is newer
		// than the first sync's.
		long old = Unix (DateTime.Now.AddDays (-2)), later = Unix (DateTime.Now.AddDays (1));
		var i1 = "{ \"id\": \"i1\", \"service_id\": \"s1\", \"title\": \"Church\", \"latitude\": 46.2, \"longitude\": 5.2, \"published_at\": 1700000000,"
			+ " \"thumbnail\": { \"url\": \"http://aggregator.example/images/a.png\", \"width\": 4, \"height\": 3 }, \"gallery\": [ { \"url\": \"http://aggregator.example/images/b.png\", \"width\": 1, \"height\": 1 } ],"
			+ " \"ext\": { \"score_match\": \"2-1\" }, \"contact\": { \"email\": \"a@b.example\", \"city\": \"Valbourg\" }, \"event_begin_at\": 1700003600,"
			+ " \"filter_attributes\": [ { \"filter_id\": \"kind\", \"values\": [ \"Monument\", \"Free\" ] } ], \"qr_code_id\": \"1001\","
			+ " \"schedules\": [ { \"begin_at\": 1690000000, \"end_at\": 1990000000, \"monday\": true } ] }";
		var i2 = "{ \"id\": \"i2\", \"service_id\": \"s1\", \"title\": \"Mill\", \"schedules\": [ { \"begin_at\": 1690000000, \"end_at\": 1990000000, \"sunday\": true } ] }";
		Action<string, string> write = (name, json) => File.WriteAllText (Path.Combine (data, name + ".json"), json);
		write ("services", "{ \"services\": [ " + Record ("{ \"id\": \"s1\", \"title\": \"Heritage\", \"items_locked\": true }", old, old) + " ], \"deleted\": [] }");
		write ("items", "{ \"items\": [ " + Record (i1, old, old) + ", " + Record (i2, old, old) + " ], \"deleted\": [] }");
		write ("filters", "{ \"filters\": [], \"deleted\": [] }");
		write ("actions", "{ \"actions\": [ " + Record ("{ \"id\": \"a1\", \"item_id\": \"i1\", \"type\": 1, \"name\": \"Quiz\" }", old, old) + " ], \"deleted\": [] }");

		// Serves this temporary folder instead of the repository's data. The client reaches it
		// through the proxy that Phone sets for the process.
		Phone.StartServer (data);
		var client = new ECommunityClient ("http://aggregator.example/");
		// Wait blocks until the observable completes and returns its last value, the list of
		// services.
		Func<List<Service>> sync = () => client.GetServices (true, TimeSpan.FromSeconds (20), CancellationToken.None, TimeSpan.FromTicks (1)).Wait ();

		Assert.Equal ("Heritage", Assert.Single (sync ()).Title);
		var item = Item.Find ("i1");
		Assert.Equal ("s1", item.Parent.Id);
		// Setting items_locked on the service locks its items.
		Assert.True (item.Locked);
		Assert.Equal (new [] { "Monument", "Free" }, Assert.Single (item.FilterAttributes).Values);
		Assert.Contains ("kind¬Free“", item.EncodedFilterAttributes);
		Assert.True (Assert.Single (item.Schedules).Monday);
		Assert.Equal ("a@b.example", item.ContactEmail);
		Assert.True (item.HasContact () && item.IsEvent ());
		Assert.Equal ("2-1", item.Ext ["score_match"]);
		Assert.Equal (4, item.Thumbnail.Width);
		Assert.Single (item.Gallery);
		Assert.Equal (46.2, item.Coordinate.Latitude);
		Assert.Equal ("Quiz", Assert.Single (item.Actions).Name);
		// qr_code_id matches only the QR code technology; the same number read over NFC finds
		// nothing.
		Assert.Equal ("i1", Item.FindWithPhysicalIdAndTechnology ("1001", TechnologyType.QRCode).Id);
		Assert.Null (Item.FindWithPhysicalIdAndTechnology ("1001", TechnologyType.NFC));
		// i2 has no latitude or longitude, so its coordinate is not valid.
		Assert.False (Item.Find ("i2").Coordinate.IsValid);

		// Local changes saved before the second sync. After it, Favourited and the unlocked state
		// survive the server's update of i1, while the new i3 is locked by its service.
		item.Favourited = true;
		item.Locked = false;
		item.Save ();
		// i1 is renamed with a newer updated_at, i3 is added and i2 is listed as deleted.
		write ("items", "{ \"items\": [ " + Record (i1.Replace ("Church", "St Martin"), old, later) + ", "
			+ Record ("{ \"id\": \"i3\", \"service_id\": \"s1\", \"title\": \"Belfry\" }", later, later) + " ],"
			+ " \"deleted\": [ { \"id\": \"i2\", \"service_id\": \"s1\", \"deleted_at\": " + later + " } ] }");
		sync ();

		item = Item.Find ("i1");
		Assert.Equal ("St Martin", item.Title);
		Assert.True (item.Favourited);
		Assert.False (item.Locked);
		Assert.True (Item.Find ("i3").Locked);
		Assert.Null (Item.Find ("i2"));
		// Deleting i2 also removes its schedule rows, while i1 keeps its own.
		Assert.Empty (ActiveModel<Schedule>.Where (s => s.ItemId == "i2"));
		Assert.Single (ActiveModel<Schedule>.Where (s => s.ItemId == "i1"));
	}

	/// <summary>
	/// Gives ItemMatcher the item behind a row.
	/// </summary>
	class Row : IItemMatcherItem
	{
		public Item Item;
		public Item GetItem () => Item;
	}

	static Item Stored (string json)
	{
		// Deserialized, inserted and read back, so the matcher sees the item as stored.
		var item = Newtonsoft.Json.JsonConvert.DeserializeObject<Item> (json);
		Item.InsertOrReplaceAll (new [] { item });
		return Item.Find (item.Id);
	}

	static string[] Matching (IEnumerable<Row> rows, params FilterCriterion[] criteria)
	{
		// The ids are sorted so that the checks do not depend on the matcher's order.
		return ItemMatcher.CollectionMatchingFilterCriteria (rows, criteria).Select (r => r.Item.Id).OrderBy (id => id).ToArray ();
	}

	[Fact]
	public void StoredItemsMatchChoicePeriodAndNewsFilters ()
	{
		// Finds the Monday one to two weeks ahead. On a Wednesday, (1 - 3 + 7) % 7 + 7 = 12 days;
		// on a Monday, 0 + 7 = 7. Both schedules' ranges of 30 days either side cover it.
		var monday = DateTime.Today.AddDays (((int)DayOfWeek.Monday - (int)DateTime.Today.DayOfWeek + 7) % 7 + 7);
		var rows = new [] {
			Stored ("{ \"id\": \"church\", \"published_at\": " + Unix (DateTime.Now.AddDays (-3)) + ", \"filter_attributes\": [ { \"filter_id\": \"kind\", \"values\": [ \"Monument\" ] }, { \"filter_id\": \"access\", \"values\": [ \"Free\" ] } ],"
				+ " \"schedules\": [ { \"begin_at\": " + Unix (monday.AddDays (-30)) + ", \"end_at\": " + Unix (monday.AddDays (30)) + ", \"monday\": true } ] }"),
			Stored ("{ \"id\": \"museum\", \"published_at\": " + Unix (DateTime.Now.AddDays (-10)) + ", \"filter_attributes\": [ { \"filter_id\": \"kind\", \"values\": [ \"Museum\" ] }, { \"filter_id\": \"access\", \"values\": [ \"Free\", \"Guided\" ] } ],"
				+ " \"schedules\": [ { \"begin_at\": " + Unix (monday.AddDays (-30)) + ", \"end_at\": " + Unix (monday.AddDays (30)) + ", \"tuesday\": true, \"sunday\": true } ] }"),
			Stored ("{ \"id\": \"concert\", \"event_begin_at\": " + Unix (monday.AddHours (20)) + ", \"event_end_at\": " + Unix (monday.AddHours (22)) + " }"),
		}.Select (i => new Row { Item = i }).ToList ();

		Assert.Equal (new [] { "church" }, Matching (rows, new FilterCriterion ("kind", "Monument")));
		// Without the true flag, both access values must be present, so church, which has Free
		// alone, is left out.
		Assert.Equal (new [] { "museum" }, Matching (rows, new FilterCriterion ("access", "Free"), new FilterCriterion ("access", "Guided")));
		// With the flag, either value of kind is enough.
		Assert.Equal (new [] { "church", "museum" }, Matching (rows, new FilterCriterion ("kind", "Monument", true), new FilterCriterion ("kind", "Museum", true)));
		// Criteria on different filters must both hold: church has Free but not Museum.
		Assert.Equal (new [] { "museum" }, Matching (rows, new FilterCriterion ("kind", "Museum", true), new FilterCriterion ("access", "Free")));

		Func<DateTime, DateTime, FilterCriterion> period = (b, e) => new FilterCriterion ("when", "Custom Period", true, b, e);
		// On that Monday, church is open and the concert takes place that evening. From Tuesday to
		// Wednesday, and over the weekend before, only museum is open, through its Tuesday and
		// Sunday days. From 60 to 90 days on, the schedules have already ended.
		Assert.Equal (new [] { "church", "concert" }, Matching (rows, period (monday, monday.EndOfTheDay ())));
		Assert.Equal (new [] { "museum" }, Matching (rows, period (monday.AddDays (1), monday.AddDays (2).EndOfTheDay ())));
		Assert.Equal (new [] { "museum" }, Matching (rows, period (monday.AddDays (-2), monday.AddDays (-1).EndOfTheDay ())));
		Assert.Empty (Matching (rows, period (monday.AddDays (60), monday.AddDays (90))));

		// News keeps items published within that many days back. Church, published 3 days ago,
		// passes -7; museum, at 10 days, also passes -15. With 0 nothing passes, and concert has
		// no published_at.
		Func<string, FilterCriterion> news = days => new FilterCriterion { FilterId = "news", FilterType = FilterType.News, SelectedOptionValue = days };
		Assert.Equal (new [] { "church" }, Matching (rows, news ("-7")));
		Assert.Equal (new [] { "church", "museum" }, Matching (rows, news ("-15")));
		Assert.Empty (Matching (rows, news ("0")));
	}

	public class NoRouter : System.Reflection.DispatchProxy
	{
		/// <summary>
		/// Each router call has no effect and returns the default of its return type, which is null
		/// for reference types.
		/// </summary>
		protected override object Invoke (System.Reflection.MethodInfo method, object[] args) => method.ReturnType.IsValueType && method.ReturnType != typeof (void) ? Activator.CreateInstance (method.ReturnType) : null;
	}

	[Fact]
	public void FavouritesAreListedForTheirServices ()
	{
		Item.InsertOrReplaceAll (new [] {
			new Item { Id = "a", ServiceId = "s1", Title = "A", Favourited = true },
			new Item { Id = "b", ServiceId = "s2", Title = "B", Favourited = true },
			new Item { Id = "c", ServiceId = "s1", Title = "C" },
		});
		// Lists every favourited item, whatever its service.
		Assert.Equal (new [] { "a", "b" }, Item.FavouritedItems ().Select (i => i.Id).ToArray ());

		// Registers the geolocator for ICVGeolocator before the view model is built.
		DI.RegisterConstant (new CVGeolocator (new Context ()), typeof (ICVGeolocator));
		var router = System.Reflection.DispatchProxy.Create<IECommunityRouter, NoRouter> ();
		// Limited to service s1, so only "a" is expected.
		var vm = new FavouritesViewModel (servicesId: new List<string> { "s1" }, router: router, designVm: new DesignViewModel (router));
		vm.LoadFavourites.Execute (null);
		// Waits up to 5 s for loading to fill the list; the assertion after it fails if the list
		// is still empty.
		SpinWait.SpinUntil (() => vm.Favourites.Count > 0, 5000);
		Assert.Equal ("a", Assert.Single (vm.Favourites).Element.Id);

		// Clearing Favourited removes the row from the view model's list at once, and from the
		// stored favourites too.
		vm.Favourites [0].Element.Favourited = false;
		Assert.Empty (vm.Favourites);
		Assert.Equal (new [] { "b" }, Item.FavouritedItems ().Select (i => i.Id).ToArray ());
	}
}
