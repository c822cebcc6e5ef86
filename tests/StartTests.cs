/*
 * Starts a Phone and checks the splash screen, then the home screen after waiting, once with the
 * server reachable and once without. The second test shows that a failed download offers a retry,
 * which completes the start once the server is up.
 */
using Xunit;

/// <summary>The start: from the launcher through the splash to the home screen.</summary>
public class StartTests
{
	[Fact]
	public void TheSplashDownloadsTheResourcesAndTheHomeScreenListsTheServices ()
	{
		using var phone = new Phone ();
		var splash = phone.Run ("screen");
		Assert.StartsWith ("StarterActivity\n", splash);
		Assert.Contains ("  status_textview \"Téléchargement…\"\n", splash);
		var home = phone.Run ("wait", "screen");
		Assert.StartsWith ("HomeActivity \"My SELRINIA\"\n", home);
		Assert.Contains ("  recyclerview\n    0: img:news.png\n", home);
		var menu = phone.Run ("menu home", "screen");
		Assert.Contains ("left_drawer\n", menu);
		// Each title must appear in quotes, and the drawer must contain neither "Patrimoine" nor
		// any "crash" text.
		foreach (var title in new [] { "Découvrir", "Agenda", "Calendrier", "Mairie", "Crédits" })
			Assert.Contains ("\"" + title + "\"", menu);
		Assert.DoesNotContain ("Patrimoine", menu);
		Assert.DoesNotContain ("crash", menu);
	}

	[Fact]
	public void WithTheServerDownTheSplashOffersRetryWhichWorksOnceItIsUp ()
	{
		using var phone = new Phone (serverUp: false);
		var splash = phone.Run ("wait", "screen");
		Assert.StartsWith ("StarterActivity\n", splash);
		Assert.Contains ("  status_textview \"Le téléchargement a échoué\"\n  retry_button \"Réessayer\"\n", splash);
		// The server starts only after the failure screen has been checked, so it is the retry tap
		// that reaches it.
		Phone.StartServer ();
		var home = phone.Run ("tap retry_button", "wait", "screen");
		Assert.StartsWith ("HomeActivity \"My SELRINIA\"\n", home);
		Assert.Contains ("0: img:news.png", home);
	}
}
