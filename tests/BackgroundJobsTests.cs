/*
 * Drives a simulated phone through push, statistics, analytics and relaunch scenarios. It checks
 * both the app's local state and what the test server recorded, which is read back over HTTP.
 * Stats filters the server's JSON-lines stats file by device, and PushUserOnServer picks one user
 * from the server's push user list. Some tests stop and restart the server, or boot a new Device
 * over the same root folder, to check what is kept and sent later.
 */
using System.Linq;
using System.Net.Http;
using ActiveRecord.Mobile;
using AndroidDevice;
using Android.Gms.Analytics;
using Mirivan.Mobile.eCommunity;
using Mirivan.Mobile.Toolkit;
using Newtonsoft.Json.Linq;
using Xunit;
using Assert = Xunit.Assert;
using Device = AndroidDevice.Device;

/// <summary>What runs beside the screens: push, usage statistics, analytics, and the return to the splash.</summary>
public class BackgroundJobsTests
{
	/// <summary>
	/// Each call blocks on a fresh read of the server's record. An empty path gives the listing of
	/// the received root, which names the device files.
	/// </summary>
	static string Received (string path) => new HttpClient ().GetStringAsync ("http://aggregator.example/received/" + path).Result;

	/// <summary>
	/// Each non-blank line is one JSON object. Skipping blank lines drops the one left by a
	/// trailing newline.
	/// </summary>
	static JObject[] Stats (string deviceId) => Received ("stats.jsonl").Split ('\n').Where (l => l.Length > 0)
		.Select (JObject.Parse).Where (s => (string)s ["device_id"] == deviceId).ToArray ();

	/// <summary>
	/// Single throws unless exactly one user has the id, so a duplicate registration fails the
	/// test.
	/// </summary>
	static JToken PushUserOnServer (int id) => JArray.Parse (Received ("push_users.json")).Single (u => (int)u ["user_id"] == id);

	[Fact]
	public void TheSplashRegistersForPushAndATappedNotificationOpensItsLinkOrHome ()
	{
		using var phone = new Phone ();
		phone.Run ("wait");
		var user = PushUser.CurrentUser;
		Assert.True (user.IsRegistered);
		Assert.Equal (user.UserToken, (string)PushUserOnServer (user.UserId) ["user_token"]);
		Assert.Equal ("YOUR_PUSH_TOKEN", (string)PushUserOnServer (user.UserId) ["app_token"]);

		// A push with no title puts nothing in the tray.
		Assert.DoesNotContain ("notification", phone.Run ("push {\"text\":\"no title\"}", "wait", "screen"));
		var tray = phone.Run ("push {\"title\":\"Fête\",\"text\":\"Ce soir\",\"payload\":\"{\\\"ec_action\\\":\\\"ecommunity://credits\\\"}\"}", "wait", "screen");
		Assert.Contains ("notification 0: \"Fête\" \"Ce soir\"", tray);
		Assert.StartsWith ("CreditsActivity", phone.Run ("tap notification 0", "wait", "screen"));
		// Without an ec_action payload, a tapped notification opens the home screen instead of a
		// link.
		Assert.StartsWith ("HomeActivity", phone.Run ("push {\"title\":\"Bonjour\",\"text\":\"x\"}", "wait", "tap notification 0", "wait", "screen"));
	}

	[Fact]
	public void OnARestartThePushUserIsUpdatedWithTheNewLanguage ()
	{
		int id;
		using (var phone = new Phone ()) {
			// Drawer item 12 is the settings screen, as the stats checks below show. The list
			// option and dialog switch the language to English.
			phone.Run ("wait", "menu home", "tap left_drawer 12", "wait", "tap List 1", "dialog English", "wait");
			id = PushUser.CurrentUser.UserId;
			// The server still holds fr here; the new language is only sent on the next start,
			// checked below.
			Assert.Equal ("fr", (string)PushUserOnServer (id) ["language"]);
		}
		// A new Device over the same root boots the app again with the data the first phone left.
		using var again = new Device (Phone.Root);
		again.Boot ();
		again.Wait ();
		Assert.Equal (id, PushUser.CurrentUser.UserId);
		Assert.Equal ("en", (string)PushUserOnServer (id) ["language"]);
	}

	[Fact]
	public void TheDeviceIsRegisteredOnceAndItsStatsAreSentThenClearedAndScreensAreTracked ()
	{
		using var phone = new Phone ();
		// One visit to the settings screen yields one stat, with service_id settings.
		phone.Run ("wait", "menu home", "tap left_drawer 12", "wait", "back", "wait");
		var device = CVUserPreferences.Instance.GetStringForKey ("deviceId");
		Assert.Contains ("devices/" + device + ".json", Received (""));
		Assert.Equal (new [] { "settings" }, Stats (device).Select (s => (string)s ["service_id"]));
		// Stats that were sent are removed from the local table.
		Assert.Empty (ActiveModel<Stat>.All ());
		var tracker = GoogleAnalytics.GetInstance (phone.Device.Application).Trackers.Last ();
		// Each hit reads as hit type plus screen name: the home screen viewed, an event on it,
		// then viewed again after back.
		Assert.Equal (new [] { "screenview Accueil", "event Accueil", "screenview Accueil" }, tracker.Hits.Select (h => h ["&t"] + " " + h ["&cd"]));
		Assert.All (tracker.Hits, h => Assert.Equal ("UA-000000-1", h ["&tid"]));
	}

	[Fact]
	public void StatsUnsentWhileTheServerIsDownAreKeptAndSentLater ()
	{
		using var phone = new Phone ();
		phone.Run ("wait");
		Phone.StopServer ();
		// With the server down, the credits visit (drawer item 13) cannot be sent, so its stat
		// stays in the local table.
		phone.Run ("menu home", "tap left_drawer 13", "wait", "back", "wait");
		Assert.Equal ("credits", ActiveModel<Stat>.All ().Single ().ServiceId);
		Phone.StartServer ();
		// The next send, after a settings visit, carries the kept credits stat too. The order is
		// not fixed, so the names are sorted before comparing.
		phone.Run ("tap left_drawer 12", "wait", "back", "wait");
		Assert.Empty (ActiveModel<Stat>.All ());
		var device = CVUserPreferences.Instance.GetStringForKey ("deviceId");
		Assert.Equal (new [] { "credits", "settings" }, Stats (device).Select (s => (string)s ["service_id"]).OrderBy (s => s));
	}

	[Fact]
	public void BackFromTheBackgroundTheAppGoesToTheSplashOnLowMemoryOrWhenTheSettingsAskForIt ()
	{
		using var phone = new Phone ();
		// A plain home-and-launch resumes the home screen.
		Assert.StartsWith ("HomeActivity", phone.Run ("wait", "home", "launch", "screen"));
		// A low-memory signal while in the background sends the relaunch to the splash, which then
		// goes on to home.
		Assert.StartsWith ("StarterActivity", phone.Run ("home", "lowmemory", "launch", "screen"));
		Assert.StartsWith ("HomeActivity", phone.Run ("wait", "screen"));

		// Setting the third settings option to its first choice makes the relaunch below go
		// through the splash without any low-memory signal.
		phone.Run ("menu home", "tap left_drawer 12", "wait", "tap List 3", "dialog 0", "back", "wait");
		Assert.StartsWith ("StarterActivity", phone.Run ("home", "launch", "screen"));
		Assert.StartsWith ("HomeActivity", phone.Run ("wait", "screen"));
	}
}
