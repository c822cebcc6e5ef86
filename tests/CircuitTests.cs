/*
 * Drives the simulated phone through the circuit screens. It checks the text dumps that phone.Run
 * returns, the Step and Circuit rows, and the files the app writes. Go and ToCircuit build command
 * lines joined by "|" that start after the splash, and Until polls for text that appears late.
 * Tests stop and restart the content server to check that a failed preload can be retried. They
 * scan codes and report a location to move the current step.
 */
using System.IO;
using System.Linq;
using ActiveRecord.Mobile;
using Mirivan.Mobile.eCommunity;
using Assert = Xunit.Assert;
using CVCache = Mirivan.Mobile.Toolkit.CVCache;
using Xunit;

/// <summary>The circuits (the left menu's "Balades", ecommunity://circuits): the summary list and map, a circuit's
/// tabs, credits, unlock code and offline preload; its steps, itinerary and encyclopedia.</summary>
public class CircuitTests
{
	/// <summary>
	/// The first circuit in the list, which the tests below show is c_old_town (Le vieux bourg).
	/// </summary>
	public const string ToCircuit = "menu home|tap left_drawer 7|wait|tap recyclerview 0|wait";

	/// <summary>Runs the commands of a line ("a|b|c") after the start.</summary>
	public static string Go (Phone phone, string line) => phone.RunLine ("wait|" + line);

	/// <summary>Waits until the screen shows the text (positions come in batches every 10 s, the chrono in real time).</summary>
	public static string Until (Phone phone, string text)
	{
		// At most 80 rounds of wait and screen. The final assert makes a timeout fail with the
		// last dump shown.
		var screen = "";
		for (var i = 0; i < 80 && !screen.Contains (text); i++)
			screen = phone.Run ("wait", "screen");
		Assert.Contains (text, screen);
		return screen;
	}

	/// <summary>
	/// The lock flag of each c_old_town step, in the order All returns them.
	/// </summary>
	static bool[] Locks () => ActiveModel<Step>.All ().Where (s => s.CircuitId == "c_old_town").Select (s => s.Locked).ToArray ();

	[Fact]
	public void TheSummaryListsAndMapsTheCircuitsAndACircuitShowsItsTabsCreditsAndOpensWithItsUnlockCode ()
	{
		using var phone = new Phone ();
		var list = Go (phone, "menu home|tap left_drawer 7|wait|screen");
		Assert.StartsWith ("CircuitsSummaryActivity\n  tabs: \"Parcours\" *\n", list);
		Assert.Contains ("\"Le vieux bourg\" \"Par Office de tourisme\" \"Patrimoine\"", list);
		Assert.Contains ("\"Les bords de rivière\"", list);
		Assert.DoesNotContain ("Sentier des vignes", list);
		var map = phone.Run ("menu Carte", "wait", "screen");
		Assert.Contains ("  marker \"Le vieux bourg\" 46.2051,5.2258\n  marker \"Les bords de rivière\" 46.2021,5.2302\n", map);
		// Before a marker is chosen, no route line is drawn.
		Assert.DoesNotContain ("line of", map);
		Assert.Contains ("\"Le vieux bourg\" 46.2051,5.2258 (info window)\n  marker \"Les bords de rivière\" 46.2021,5.2302\n  line of 4 points\n",
			phone.Run ("marker Le vieux bourg", "wait", "screen"));

		// A second tap on the same marker, with its info window open, opens the circuit.
		var circuit = phone.Run ("marker Le vieux bourg", "wait", "screen");
		Assert.StartsWith ("CircuitActivity\n  tab_layout\n    0: \"Découverte\" *\n    1: \"Étapes\"\n    2: \"Carte\"\n", circuit);
		Assert.Contains ("title_textview \"LE VIEUX BOURG\"", circuit);
		Assert.Contains ("length_textview \"1.2 km\"", circuit);
		Assert.Contains ("description_webview url=about:blank \"Quatre étapes, des jeux à chaque arrêt.\"", circuit);
		// Item 3 of the Steps tab shows a decoded bitmap and an empty subtitle.
		Assert.Contains ("3: img:bitmap \"Jardin public\" \"\"", phone.Run ("tap tab_layout 1", "wait", "screen"));
		var steps = phone.Run ("tap tab_layout 2", "wait", "screen");
		Assert.Contains ("  marker \"Place de l'Église\" 46.2051,5.2258\n  marker \"Le Beffroi\" 46.2047,5.227\n", steps);
		Assert.Contains ("  line of 4 points\n", steps);
		var credits = phone.Run ("menu Crédits", "wait", "screen");
		Assert.StartsWith ("CircuitCreditsActivity\n", credits);
		Assert.Contains ("\"Textes : Office de tourisme de Valbourg\"", credits);

		// All four steps start locked.
		Assert.True (Locks ().Length == 4 && Locks ().All (l => l));
		// Back closes the credits screen first. The lower-case code then unlocks nothing.
		phone.Run ("back", "wait", "menu Flasher un QR code", "wait", "scan vieuxbourg", "wait");
		Assert.True (Locks ().All (l => l), "an unlock code matches as written");
		var opened = phone.Run ("menu Flasher un QR code", "wait", "scan VIEUXBOURG", "wait", "screen");
		Assert.True (Locks ().All (l => !l));
		Assert.StartsWith ("CircuitActivity\n", opened);
		// Once the steps are unlocked, the second step shows its games.
		Assert.Contains ("\"Jeux\"", phone.Run ("tap tab_layout 1", "wait", "tap recyclerview 1", "wait", "screen"));
	}

	[Fact]
	public void APreloadDownloadsTheResourcesAndTilesInTheBackgroundAndAFailedOneCanBeRetried ()
	{
		using var phone = new Phone ();
		var ask = Go (phone, ToCircuit + "|tap preload_layout|wait|screen");
		Assert.Contains ("dialog \"\" \"Ce parcours occupe ", ask);
		// Cancelled with back, the question ends the preload, so the next tap asks again.
		Assert.Contains ("dialog \"\" \"Ce parcours occupe ", phone.Run ("back", "wait", "tap preload_layout", "wait", "screen"));
		// With the server stopped, the accepted preload fails. The label stays "Précharger" and
		// the circuit is not marked cached.
		Phone.StopServer ();
		Assert.Contains ("preload_textview \"Précharger le parcours\"", phone.Run ("dialog Oui", "wait", "screen"));
		Assert.False (Circuit.Find ("c_old_town").Cached);

		Phone.StartServer ();
		// After the server restarts, the retry completes, and only this circuit is marked cached.
		var done = phone.Run ("tap preload_layout", "wait", "dialog Oui", "wait", "screen");
		Assert.Contains ("preload_textview \"Parcours préchargé\"", done);
		Assert.True (Circuit.Find ("c_old_town").Cached);
		Assert.False (Circuit.Find ("c_river").Cached);
		// The zip at the resources download path is gone. Its images are in the shared URL cache,
		// and six tile images sit under the circuit's tile folder.
		Assert.False (File.Exists (Circuit.GetResourcesDownloadZipPath ("c_old_town")));
		Assert.True (File.Exists (CVCache.SharedCache.CachePathForUrl ("http://tour.example/images/belfry.png")));
		Assert.Equal (6, Directory.GetFiles (Circuit.GetTilesDirectory ("c_old_town"), "*.png", SearchOption.AllDirectories).Length);
	}

	[Fact]
	public void AScannedStepIsTheCurrentOneItsItineraryLeadsToTheNextAndTheEncyclopediaListsTheFolders ()
	{
		using var phone = new Phone ();
		// Before any scan, the first step opens without its games.
		var locked = Go (phone, ToCircuit + "|tap tab_layout 1|wait|tap recyclerview 0|wait|screen");
		Assert.StartsWith ("CircuitStepActivity\n", locked);
		Assert.Contains ("title_textview \"Place de l'Église\"", locked);
		Assert.DoesNotContain ("\"Jeux\"", locked);

		// Scanning a step's URL makes that step current: the selected tab is "En cours" and the
		// pager is on page 3 of 4.
		var current = phone.Run ("back", "wait", "menu Flasher un QR code", "wait", "scan http://tour.example/t/v/501?l=fr", "wait", "screen");
		Assert.Contains ("    3: \"En cours\" *\n  pager page 3 of 4\n", current);
		Assert.Contains ("title_textview \"Place de l'Église\"", current);
		Assert.Contains ("url=about:blank \"Le parcours commence devant le portail roman. Informations pratiques Toilettes", current);
		Assert.Contains ("textview \"Jeux\"", current);
		// The reported point is the step's own position, so Until waits for a distance of 0 m.
		phone.Run ("location 46.2051 5.2258");
		Until (phone, "distance_textview \"à 0 m\"");

		// The itinerary has two pages, from the current step to the next one.
		var itinerary = phone.Run ("tap route_layout", "wait", "screen");
		Assert.StartsWith ("ItineraryActivity\n  pager page 0 of 2\n    title_textview \"Place de l'Église\"\n", itinerary);
		Assert.Contains ("instruction_textview \"Montez la rue du Beffroi.\"", itinerary);
		Assert.Contains ("  marker \"Le Beffroi\" 46.2047,5.227\n", itinerary);
		// On the last page the distance is blank and the instruction says the walker has arrived.
		Assert.Contains ("title_textview \"Le Beffroi\"\n    distance_textview \"\"\n    instruction_textview \"Vous êtes arrivé\"",
			phone.Run ("tap next_textview", "wait", "screen"));
		// Scanning the second step's code makes st2 the circuit's current step.
		var next = phone.Run ("back", "wait", "menu Flasher un QR code", "wait", "scan http://tour.example/t/v/511?l=fr", "wait", "screen");
		Assert.Contains ("title_textview \"Le Beffroi\"", next);
		Assert.Equal ("st2", Circuit.Find ("c_old_town").CurrentStepId);

		var encyclopedia = phone.Run ("menu Encyclopédie", "wait", "screen");
		Assert.StartsWith ("EncyclopediaActivity", encyclopedia);
		// Folders are listed with their drawable icons; tapping the first opens its entries.
		Assert.Contains ("0: img:@drawable/ic_action_15 \"Fêtes et foires\"\n    1: img:@drawable/ic_action_14 \"Cartes postales anciennes\"\n", encyclopedia);
		Assert.DoesNotContain ("Faune et flore", encyclopedia);
		Assert.Contains ("0: img:@drawable/ic_action_17 \"La foire de la Saint-Martin\"\n", phone.Run ("tap recyclerview 0", "wait", "screen"));
	}
}
