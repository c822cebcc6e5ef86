/*
 * Drives the app through a Phone with scripted steps and checks the text dump that each "screen"
 * step returns, along with the Item rows stored through ActiveModel. The first test walks the
 * settings list: language, refresh delay, preload and emptying the cache. The second opens the
 * tutorial and the credits from the left drawer. Steps on one phone build on each other across Run
 * calls, so their order matters.
 */
using System.Linq;
using ActiveRecord.Mobile;
using Mirivan.Mobile.eCommunity;
using Xunit;

/// <summary>The settings screen (ecommunity://settings from the left menu), the tutorial it opens, and the credits.</summary>
public class SettingsTests
{
	/// <summary>
	/// Loads every stored item and counts those of one service id, so each call reflects the store
	/// at that moment; tests compare counts taken before and after an action.
	/// </summary>
	static int Items (string serviceId) => ActiveModel<Item>.All ().Count (i => i.ServiceId == serviceId);

	[Fact]
	public void SettingsChangeTheLanguageAndTheRefreshDelayPreloadTheDataAndEmptyTheCache ()
	{
		using var phone = new Phone ();
		var settings = phone.Run ("wait", "menu home", "tap left_drawer 12", "wait", "screen");
		Assert.StartsWith ("PreferencesActivity \"Réglages\"\n", settings);
		Assert.Contains ("1: \"Langue\" \"Français\"\n", settings);
		Assert.Contains ("3: \"Délai de rafraîchissement\" \"Rafraîchir toutes les 12 heures\"\n", settings);
		Assert.Contains ("\"v1.0 (build xxx)\"", settings);
		Assert.Contains ("dialog \"Langue\"\n  0: \"Français\" *\n  1: \"English\"\n", phone.Run ("tap List 1", "screen"));
		var news = Items ("news");
		phone.Run ("dialog Français", "wait");
		// The news > 0 part keeps this check from passing on an empty store, where an unchanged
		// count would prove nothing.
		Assert.True (news > 0 && Items ("news") == news, "the same language again keeps the items");

		var english = phone.Run ("tap List 1", "dialog English", "wait", "screen");
		Assert.Contains ("1: \"Language\" \"English\"\n", english);
		Assert.Contains ("4: \"Empty the cache\" \"Cache size: ", english);
		var home = phone.Run ("back", "wait", "screen");
		Assert.Contains ("\"Roadworks on Market Street\"", home);
		Assert.Contains ("\"Settings\"", home);

		// Entry 3 is the refresh delay, and picking dialog entry 0 must change its summary to
		// refreshing on every launch.
		Assert.Contains ("3: \"Refresh delay\" \"Refresh every launch\"\n", phone.Run ("tap left_drawer 12", "wait", "tap List 3", "dialog 0", "screen"));
		// Calendar items are absent before the preload at entry 6 and present after it, as are
		// photos.
		Assert.Equal (0, Items ("calendar"));
		var preloaded = phone.Run ("tap List 6", "wait", "screen");
		Assert.Contains ("6: \"Preload\" \"Last preload: ", preloaded);
		// The size shown after preloading must differ from the 10 KB shown once the cache has been
		// emptied below.
		Assert.DoesNotContain ("\"Cache size: 10 KB\"", preloaded);
		Assert.True (Items ("calendar") > 0 && Items ("photos") > 0);

		// Emptying the cache goes back to the starter screen and clears every stored item, and
		// waiting then reaches the home screen again.
		Assert.StartsWith ("EcommunityStarterActivity\n", phone.Run ("tap List 4", "screen"));
		Assert.Empty (ActiveModel<Item>.All ());
		Assert.StartsWith ("HomeActivity \"My SELRINIA\"\n", phone.Run ("wait", "screen"));
		Assert.Contains ("4: \"Empty the cache\" \"Cache size: 10 KB\"\n", phone.Run ("menu home", "tap left_drawer 12", "wait", "screen"));
	}

	[Fact]
	public void TheTutorialShowsItsPagesUntilItsSkipLinkAndTheCreditsShowTheAppsImage ()
	{
		using var phone = new Phone ();
		var tutorial = phone.Run ("wait", "menu home", "tap left_drawer 12", "wait", "tap List 8", "wait", "screen");
		Assert.StartsWith ("TutorialActivity\n  pager page 0 of 2\n", tutorial);
		Assert.Contains ("\"Bienvenue L'actualité, les sorties et les balades de notre ville.\"", tutorial);
		Assert.Contains ("\"Parcours Flashez les codes en chemin. Commencer\"", phone.Run ("swipe pager 1", "wait", "screen"));
		Assert.StartsWith ("HomeActivity", phone.Run ("link webview ecommunity://this.skip", "wait", "screen"));

		// Drawer entry 13 opens the credits, which show the credits drawable.
		var credits = phone.Run ("menu home", "tap left_drawer 13", "wait", "screen");
		Assert.StartsWith ("CreditsActivity \"Crédits\"\n", credits);
		Assert.Contains ("  ImageView img:@drawable/credits\n", credits);
	}
}
