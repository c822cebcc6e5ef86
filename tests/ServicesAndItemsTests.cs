/*
 * Drives the app end to end through a Phone harness, from the start on the device. Each test
 * starts a Phone, sometimes over a temporary copy of the stub server's data with text
 * replacements. It sends scripted commands such as waits, taps, menu choices and links, then
 * checks the returned screen dumps, the intents handed outside the app and stored records. Data
 * builds the copy and Edit applies the replacements, and Edit can also change a folder a running
 * Phone already reads, so a later refresh picks the change up.
 */
using System;
using System.IO;
using System.Linq;
using ActiveRecord.Mobile;
using Android.Content;
using Android.Content.PM;
using Mirivan.Mobile.eCommunity;
using Xunit;

/// <summary>
/// Services, their items, the map, an item's detail and actions, search and filters, favourites and web pages,
/// from the start on the device.
/// </summary>
public class ServicesAndItemsTests
{
	// A copy of the server's data, each (file, text, replacement) applied to it.
	static string Data (params (string file, string text, string by)[] edits)
	{
		// The search starts at the test output folder, whose depth under the repository varies
		// with the build layout.
		var dir = new DirectoryInfo (AppContext.BaseDirectory);
		// Each parent is tried in turn until one holds stubs/Aggregator/data, so the tests find
		// the stubs from any output folder.
		while (!Directory.Exists (Path.Combine (dir.FullName, "stubs", "Aggregator", "data")))
			dir = dir.Parent;
		var from = Path.Combine (dir.FullName, "stubs", "Aggregator", "data");
		// Every call gets a fresh temporary folder, so one test's edits never reach the stubs
		// themselves or another test's Phone.
		var copy = Directory.CreateTempSubdirectory ("data-").FullName;
		foreach (var file in Directory.GetFiles (from, "*", SearchOption.AllDirectories)) {
			// Keeping the path relative to the data root preserves subfolders inside the copy.
			var to = Path.Combine (copy, Path.GetRelativePath (from, file));
			// The parent folder is created first because File.Copy does not create missing
			// directories.
			Directory.CreateDirectory (Path.GetDirectoryName (to));
			File.Copy (file, to);
		}
		// With no edits, as in Data (), the copy is returned unchanged.
		Edit (copy, edits);
		return copy;
	}

	static void Edit (string data, params (string file, string text, string by)[] edits)
	{
		// Edits run in the order given, so a later edit can match text written by an earlier one.
		foreach (var (file, text, by) in edits) {
			var path = Path.Combine (data, file);
			var json = File.ReadAllText (path);
			// The target text must be present, so an edit that no longer matches the stub data
			// fails the test instead of silently changing nothing.
			Assert.Contains (text, json);
			// string.Replace changes every occurrence in the file, not just the first.
			File.WriteAllText (path, json.Replace (text, by));
		}
	}

	/// <summary>
	/// The last intent in the host's Outside list is the one the most recent action sent out of the
	/// app.
	/// </summary>
	static Intent Outside (Phone phone) => phone.Device.Host.Outside.Last ();

	/// <summary>
	/// Dates in yyyy-MM-dd form feed the date dialog commands; Day (6) is six days from today,
	/// whatever today is.
	/// </summary>
	static string Day (int days) => DateTime.Today.AddDays (days).ToString ("yyyy-MM-dd");

	/// <summary>
	/// Commands shared by several tests: drawer entry 1 and then row 1 of its list, which the first
	/// test shows is the Patrimoine service.
	/// </summary>
	const string Heritage = "wait|menu home|tap left_drawer 1|wait|tap recyclerview 1|wait";

	[Fact]
	public void HomeShowsTheServicesInEachDisplayModeAndOpensSubServicesWebPagesAndForms ()
	{
		using (var phone = new Phone ()) {
			// In the stub data's default display mode, the news row shows only its image, with no
			// title.
			Assert.Contains ("  recyclerview\n    0: img:news.png\n", phone.Run ("wait", "screen"));
			var discover = phone.RunLine ("menu home|tap left_drawer 1|wait|screen");
			Assert.StartsWith ("ServicesActivity \"Découvrir\"\n", discover);
			Assert.Contains ("    1: img:church.png \"Patrimoine\"\n    2: img:market.png \"Commerces\"\n", discover);
			// Opening a service from the drawer stores a Stat carrying that service's id.
			Assert.Contains (ActiveModel<Stat>.All (), stat => stat.ServiceId == "discover");
			Assert.StartsWith ("Items2Activity \"Patrimoine\"\n", phone.RunLine ("tap recyclerview 1|wait|screen"));
			// Two backs return from the service list to home before drawer entry 5, which opens a
			// web page.
			var web = phone.RunLine ("back|back|wait|tap left_drawer 5|wait|screen");
			Assert.StartsWith ("WebActivity \"http://aggregator.example/pages/town-hall.html\"\n", web);
		}
		// The same source text is replaced with mode 0 and with mode 2 below, so it must match the
		// stub app.json exactly.
		const string mode = "\"home_display_mode\": 1";
		// A thumbnail given as a file name is the app resource of that name.
		var thumbnail = ("services.json", "\"thumbnail_url\": \"http://aggregator.example/images/news.png\"", "\"thumbnail_url\": \"news.png\"");
		// Mode 0 shows titled rows, and the bare file name becomes the service_thumbnail_news.png
		// resource.
		using (var phone = new Phone (data: Data (("app.json", mode, "\"home_display_mode\": 0"), thumbnail))) {
			Assert.Contains ("  recyclerview\n    0: img:service_thumbnail_news.png \"Actualités\"\n", phone.Run ("wait", "screen"));
			Assert.StartsWith ("Items2Activity \"Actualités\"\n", phone.Run ("tap recyclerview 0", "wait", "screen"));
		}
		// Mode 2 turns home into tabs; the two featured flags added before orders 6 and 9 lead to
		// the three tabs checked below.
		var tabsData = Data (("app.json", mode, "\"home_display_mode\": 2"),
			("services.json", "\"order\": 6,", "\"order\": 6, \"featured\": true,"), ("services.json", "\"order\": 9,", "\"order\": 9, \"featured\": true,"));
		using (var phone = new Phone (data: tabsData)) {
			var tabs = phone.Run ("wait", "screen");
			Assert.Contains ("  tab_layout\n    0: \" Actualités\" *\n    1: \" Mairie\"\n    2: \" Signaler\"\n", tabs);
			Assert.Contains ("1: img:news.png \"Travaux rue du Marché\"", tabs);
			Assert.Contains ("    webview url=http://aggregator.example/pages/town-hall.html\n", phone.Run ("tap tab_layout 1", "wait", "screen"));
			Assert.Contains ("\"Objet *\"", phone.Run ("tap tab_layout 2", "wait", "screen"));
		}
	}

	[Fact]
	public void ItemsOrderedByADescendingKeyComeLastFirst ()
	{
		// Swapping the ascending key for the descending one reverses the list: Jardin public, row
		// 5 in ascending order, comes to row 1.
		using var phone = new Phone (data: Data (("items.json", "order_by_int_asc", "order_by_int_desc")));
		Assert.Contains ("    1: img:park.png \"Jardin public\"", phone.RunLine (Heritage + "|screen"));
	}

	[Fact]
	public void AServicesItemsRefreshThroughTheirDiffAreSearchedAndTheCalendarScrollsToTheNextMatch ()
	{
		var data = Data ();
		using var phone = new Phone (data: data);
		var list = phone.RunLine (Heritage + "|screen");
		Assert.Contains ("    1: img:church.png \"Église Saint-Martin\" \"XIIe siècle\" \"Église romane au cœur du bourg.\"\n", list);
		Assert.Contains ("    5: img:park.png \"Jardin public\"", list);

		// A new item comes with the diff; a title changed without a new updated_at stays as it was.
		var now = DateTimeOffset.Now.ToUnixTimeSeconds () + 1; // after the server_date of the first answer
		// The first edit renames Jardin public without touching updated_at; the second inserts the
		// new item h6 just before item s1, matched with its tab indentation.
		Edit (data, ("items.json", "\"Jardin public\"", "\"Jardin des roses\""), ("items.json", "\t\t{ \"id\": \"s1\"",
			"\t\t{ \"id\": \"h6\", \"service_id\": \"heritage\", \"title\": \"Lavoir\", \"order_by_int_asc\": 6, \"created_at\": " + now + ", \"updated_at\": " + now + " },\n\t\t{ \"id\": \"s1\""));
		// After the pull, Lavoir appears as row 6 with the placeholder image, while the old title
		// Jardin public remains.
		var refreshed = phone.Run ("pull swipe_refresh_layout", "wait", "screen");
		Assert.Contains ("    6: img:placeholder.png \"Lavoir\"\n", refreshed);
		Assert.Contains ("\"Jardin public\"", refreshed);
		// A place without a position has no distance from the user.
		var located = phone.Run ("location 46.2047 5.2270", "wait", "screen");
		Assert.Contains ("\"Le Beffroi\" \"Vue sur toute la vallée depuis le sommet.\" \"à 0 m\"\n", located);
		Assert.Contains ("    6: img:placeholder.png \"Lavoir\"\n", located);

		// Typing MUS keeps Musée de la Vallée and Jardin public and drops every Église row.
		var found = phone.Run ("menu Rechercher", "type search_src_text MUS", "wait", "screen");
		Assert.Contains ("    1: img:museum.png \"Musée de la Vallée\"", found);
		Assert.Contains ("    2: img:park.png \"Jardin public\"", found);
		Assert.DoesNotContain ("Église", found);
		// Clearing the query brings the list back up to row 7.
		Assert.Contains ("    7: -\n", phone.Run ("type search_src_text", "wait", "screen"));

		// Three backs leave the search, the list and the service; drawer entry 3 opens the
		// calendar, which scrolls itself to row 2, the first match still without a score.
		var calendar = phone.RunLine ("back|back|back|wait|tap left_drawer 3|wait|screen");
		Assert.StartsWith ("Items2Activity \"Calendrier\"\n", calendar);
		Assert.Contains ("  recyclerview scrolled to 2\n", calendar);
		Assert.Contains ("    2: \"AS Colline - US Valbourg\" img:crest-colline.png \"AS Colline\" \"-\" \"US Valbourg\" img:crest-valbourg.png \"\"\n", calendar);
		Assert.Contains ("    3: \"US Valbourg - Olympique Plaine\" img:crest-valbourg.png \"US Valbourg\" \"3 - 2\"", calendar);
	}

	[Fact]
	public void TheMapBucketsTheItemsAndShowsOneItemOrHandsItsRouteToTheMapsApp ()
	{
		using var phone = new Phone ();
		var map = phone.RunLine (Heritage + "|menu Carte|wait|screen");
		// In map mode the menu offers Liste in place of Carte.
		Assert.Contains ("menu: \"Rechercher\" | \"Liste\" | \"Affiner\"\n", map);
		// Before any location fix, nearby items share a marker titled with their count, and a lone
		// item keeps its own title.
		Assert.Contains ("map\n  marker \"2 points d'intérêt\" 46.20655,5.22535\n  marker \"2 points d'intérêt\" 46.2049,5.2264\n  marker \"Le Moulin\" 46.2021,5.2302\n", map);
		// The first fix zooms the map to the user: the buckets split.
		var zoomed = phone.Run ("location 46.2051 5.2258", "wait", "screen");
		Assert.Contains ("  marker \"Église Saint-Martin\" 46.2051,5.2258\n", zoomed);
		Assert.DoesNotContain ("points d'intérêt", zoomed);

		Assert.Contains ("    5: img:park.png \"Jardin public\"", phone.Run ("menu Liste", "wait", "screen"));
		// Both bucket markers titled this way are tapped in turn; the list that opens holds the
		// bucketed Musée and Jardin but not Église.
		var bucket = phone.Run ("menu Carte", "wait", "marker 2 points d'intérêt", "marker 2 points d'intérêt", "wait", "screen");
		Assert.Contains ("  recyclerview\n    0: -\n    1: img:museum.png \"Musée de la Vallée\"", bucket);
		Assert.Contains ("    2: img:park.png \"Jardin public\"", bucket);
		Assert.DoesNotContain ("Église", bucket);

		// Carte on an item's screen opens a map of just that item.
		var one = phone.Run ("tap recyclerview 1", "wait", "menu Carte", "wait", "screen");
		Assert.StartsWith ("ItemMapActivity \"Musée de la Vallée\"\n", one);
		Assert.Contains ("map\n  marker \"Musée de la Vallée\" 46.2062,5.2241\n", one);
		// Itinéraire hands a geo: URI with the item's coordinates to the maps app.
		phone.Run ("back", "wait", "menu Itinéraire", "wait");
		Assert.StartsWith ("geo:46.2062,5.2241", Outside (phone).DataString);
	}

	[Fact]
	public void AnItemsDetailPagesThroughTheListAndItsActionsGoToTheContactsTheAgendaAndSharing ()
	{
		using var phone = new Phone ();
		var detail = phone.RunLine (Heritage + "|tap recyclerview 2|wait|screen");
		// Tapping row 2 of the list opens its detail as page 1 of 5 in a pager, so neighbouring
		// items are a swipe away.
		Assert.StartsWith ("ItemsDetailActivity \"Patrimoine\"\n  pager page 1 of 5\n", detail);
		Assert.Contains ("webview url=about:blank \"Le musée présente les métiers d'autrefois. Nous contacter · Partager\"", detail);
		Assert.Contains ("menu: \"Favori\" | \"Itinéraire\" | \"Carte\" | \"Contact\" | \"Partager\" | \"Flasher un QR code\"\n", detail);
		// This detail keeps the screen in portrait, unlike the photo detail checked at the end.
		Assert.Equal (ScreenOrientation.Portrait, phone.Device.Current.RequestedOrientation);

		phone.Run ("link webview ecommunity://this.contact", "wait");
		Assert.Equal (Intent.ActionInsert, Outside (phone).Action);
		Assert.Equal ("musee@valbourg.example", Outside (phone).GetStringExtra ("email"));
		Assert.Equal ("2 rue des Tisserands, 01000 Valbourg, France", Outside (phone).GetStringExtra (Android.Provider.ContactsContract.Intents.Insert.PostalAddress));
		// Resumed after the map, the page shares once.
		phone.Run ("menu Carte", "wait", "back", "wait");
		// Counting intents before the share checks that coming back from the map adds exactly one,
		// not a repeated share.
		var shares = phone.Device.Host.Outside.Count;
		phone.Run ("link webview ecommunity://this.share", "wait");
		Assert.Equal (shares + 1, phone.Device.Host.Outside.Count);
		Assert.Equal ("http://aggregator.example/pages/town-hall.html", Outside (phone).GetStringExtra (Intent.ExtraText));
		// Swiping to page 0 shows the previous item in the list, the church.
		Assert.Contains ("\"Construite au XIIe siècle", phone.Run ("swipe pager 0", "wait", "screen"));

		var story = phone.RunLine ("back|back|back|wait|tap left_drawer 2|wait|tap recyclerview 1|wait|screen");
		Assert.StartsWith ("ItemsDetailActivity \"Agenda\"\n", story);
		// The event's beginTime is in Unix milliseconds at 16:00 local time today, derived through
		// DateTimeOffset.
		phone.Run ("link webview ecommunity://this.add_to_agenda", "wait");
		Assert.Equal ("content://com.android.calendar/events", Outside (phone).DataString);
		Assert.Equal ("Heure du conte", Outside (phone).GetStringExtra ("title"));
		Assert.Equal (new DateTimeOffset (DateTime.Today.AddHours (16)).ToUnixTimeMilliseconds (), Outside (phone).GetLongExtra ("beginTime", 0));

		// A photo's detail follows the phone's orientation.
		Assert.StartsWith ("ItemsDetailActivity \"Photos\"\n", phone.RunLine ("back|back|wait|tap left_drawer 4|wait|tap recyclerview 2|wait|screen"));
		Assert.Equal (ScreenOrientation.Unspecified, phone.Device.Current.RequestedOrientation);
	}

	[Fact]
	public void AnItemsCategoryOfSeveralActionsListsThem ()
	{
		// Moving the action of item e3 onto h2 gives h2's Découvrir category more than one action,
		// so tapping it opens a list instead of a single action.
		using var phone = new Phone (data: Data (("actions.json", "\"item_id\": \"e3\"", "\"item_id\": \"h2\"")));
		var category = phone.RunLine (Heritage + "|tap recyclerview 2|wait|tap \"Découvrir\"|wait|screen");
		Assert.StartsWith ("ActionCategoryActivity", category);
		Assert.Contains ("1: img:@drawable/ic_action_17 \"Programme du marché\"", category);
	}

	[Fact]
	public void FiltersNarrowTheListByChoicesAndAPeriodWhoseEndBeforeItsBeginMovesTheBegin ()
	{
		using var phone = new Phone ();
		var filters = phone.RunLine (Heritage + "|menu Affiner|wait|screen");
		Assert.StartsWith ("FilterActivity \"Affiner\"\n", filters);
		Assert.Contains ("    0: \"Type :\"\n    1: img:filter_unchecked.png \"Monument\"\n", filters);
		// A cancelled choice is forgotten, and a row bound again shows its own state.
		Assert.Equal (filters, phone.Run ("tap listview 1", "tap cancel_view", "wait", "menu Affiner", "wait", "tap listview 1", "tap listview 1", "screen"));
		Assert.Equal (filters, phone.Run ("tap listview 5", "tap listview 5", "screen"));
		var chosen = phone.Run ("tap listview 1", "tap listview 5", "screen");
		// Monument and Gratuit are now checked in their groups, and Tous is left unchecked.
		Assert.Contains ("    1: img:filter_checked.png \"Monument\"\n    2: \"Accès :\"\n    3: img:filter_unchecked.png \"Tous\"\n", chosen);
		Assert.Contains ("    5: img:filter_unchecked.png \"Gratuit\"\n", chosen);
		var list = phone.Run ("tap validate_view", "wait", "screen");
		// After validating, only the Église and Le Beffroi rows remain before the row 3 marker.
		Assert.Contains ("    1: img:church.png \"Église Saint-Martin\"", list);
		Assert.Contains ("    2: img:belfry.png \"Le Beffroi\"", list);
		Assert.Contains ("    3: -\n", list);

		var today = phone.RunLine ("back|wait|back|wait|tap left_drawer 2|wait|screen");
		// The agenda opens on today's items only: Heure du conte.
		Assert.Contains ("    1: \"Heure du conte\"\n    2: -\n", today);
		// Tapping row 1 twice opens the custom period screen.
		var custom = phone.Run ("menu Affiner", "wait", "tap listview 1", "tap listview 1", "wait", "screen");
		Assert.StartsWith ("FilterCustomPeriodActivity \"Période personnalisée\"\n", custom);
		Func<int, string> shown = days => DateTime.Today.AddDays (days).ToString ("dd/MM/yyyy");
		// With the end set to day 6 and then the begin to day 8, after the end, the end moves to
		// day 9, one day past the begin.
		var later = phone.Run ("tap end_button", "dialog " + Day (6), "tap begin_button", "dialog " + Day (8), "screen");
		Assert.Contains ("begin_button \"" + shown (8) + "\"\n  end_textview \"Au\"\n  end_button \"" + shown (9) + "\"\n", later);
		// Setting the end back to day 6, before the begin of day 8, moves the begin to day 5, one
		// day earlier.
		var earlier = phone.Run ("tap end_button", "dialog " + Day (6), "screen");
		Assert.Contains ("begin_button \"" + shown (5) + "\"\n  end_textview \"Au\"\n  end_button \"" + shown (6) + "\"\n", earlier);
		// Validating the period from day 5 to day 6 leaves only Marché de Noël.
		var period = phone.Run ("back", "wait", "tap validate_view", "wait", "screen");
		Assert.Contains ("    1: \"Marché de Noël\"\n    2: -\n", period);

		// Checking filter row 3 on the news list keeps the town hall hours item first after one
		// other.
		var news = phone.RunLine ("back|wait|menu home|tap recyclerview 0|wait|menu Affiner|wait|tap listview 3|tap validate_view|wait|screen");
		Assert.Contains ("    2: img:townhall.png \"Nouveaux horaires de la mairie\"", news);
		Assert.Contains ("    3: -\n", news);
	}

	[Fact]
	public void FavouritesSetOnItemsAreListedForTheServicesTheLinkNames ()
	{
		using var phone = new Phone ();
		// Favori is set on item h1 from the heritage list and on item n1 from the news list.
		phone.RunLine (Heritage + "|tap recyclerview 1|wait|menu Favori|back|back|back|wait|menu home|tap recyclerview 0|wait|tap recyclerview 1|wait|menu Favori");
		Assert.True (Item.Find ("h1").Favourited && Item.Find ("n1").Favourited);
		// Drawer entry 6 lists the favourite church but not the favourite news item Travaux.
		var favourites = phone.RunLine ("back|back|wait|menu home|tap left_drawer 6|wait|screen");
		Assert.StartsWith ("FavouritesActivity \"Favoris\"\n", favourites);
		Assert.Contains ("  recyclerview\n    0: -\n    1: img:church.png \"Église Saint-Martin\"", favourites);
		Assert.DoesNotContain ("Travaux", favourites);
		Assert.StartsWith ("ItemActivity \"Église Saint-Martin\"\n", phone.Run ("tap recyclerview 1", "wait", "screen"));
		// A link that repeats the servicesId parameter names each of its services.
		var both = phone.RunLine ("back|wait|back|wait|tap left_drawer 5|wait|link webview ecommunity://favourites?servicesId=news&servicesId=heritage|wait|screen");
		Assert.Contains ("\"Église Saint-Martin\"", both);
		Assert.Contains ("Travaux", both);
	}

	[Fact]
	public void AWebPageHandsItsPhoneMailSmsAndAppLinksToTheAppAndOpensOtherPagesInPlaceAsItemsWithOnlyALinkDo ()
	{
		using var phone = new Phone ();
		phone.RunLine ("wait|menu home|tap left_drawer 5|wait");
		// Phone, mail and SMS links leave the app with their URI unchanged.
		foreach (var link in new [] { "tel:+33400000000", "mailto:mairie@valbourg.example", "sms:+33600000000" }) {
			phone.Run ("link webview " + link, "wait");
			Assert.Equal (link, Outside (phone).DataString);
		}
		var news = phone.Run ("link webview ecommunity://services/news", "wait", "screen");
		Assert.StartsWith ("Items2Activity \"Actualités\"\n", news);
		// Another http page opens in place, so one back from it returns straight to home.
		var english = phone.Run ("back", "wait", "link webview http://aggregator.example/pages/town-hall-en.html", "wait", "screen");
		Assert.StartsWith ("WebActivity \"http://aggregator.example/pages/town-hall-en.html\"\n", english);
		Assert.StartsWith ("HomeActivity", phone.Run ("back", "wait", "screen"));

		// A shop with a link and no content of its own opens the link.
		var shop = phone.RunLine ("tap left_drawer 1|wait|tap recyclerview 2|wait|tap recyclerview 2|wait|screen");
		Assert.StartsWith ("WebActivity \"http://aggregator.example/pages/bookshop.html\"\n", shop);
	}
}
