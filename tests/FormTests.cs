/*
 * Drives the form screens on the emulated phone and checks what the server receives. Each test
 * first lists the files already received in a folder and runs its commands. It then takes the
 * single new zip and reads its response.json, where each answer is found by field id. The tests
 * cover field validation, sending with attachments, forms saved offline and later sent or deleted,
 * the post card's share and upload, and loading or sending while the server is stopped.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json.Nodes;
using MobileDirectory = Mirivan.Mobile.Toolkit.MobileDirectory;
using Xunit;

/// <summary>Forms: a form filled and sent with its attachments, an offline form sent later, the post card.</summary>
public class FormTests
{
	/// <summary>
	/// Returns an empty array when nothing has arrived yet, so a snapshot taken before the first
	/// upload still compares.
	/// </summary>
	static string[] Received (string folder)
	{
		var dir = Path.Combine (Phone.Received, folder);
		return Directory.Exists (dir) ? Directory.GetFiles (dir) : new string[0];
	}

	// The zip that came since, and its response.json.
	static (ZipArchive zip, JsonNode response) NewResponse (string[] before)
	{
		// Except drops the files that were there before the run, and Single fails the test unless
		// exactly one new zip arrived. The archive stays open for the caller, who disposes it.
		var zip = ZipFile.OpenRead (Received ("forms/report").Except (before).Single (f => f.EndsWith (".zip")));
		// The entry stream is disposed on return, after JsonNode.Parse has read all of it.
		using var json = zip.GetEntry ("response.json").Open ();
		return (zip, JsonNode.Parse (json));
	}

	static string Answer (JsonNode response, string field)
	{
		// Single throws if the field is missing or appears twice, and GetValue<string> requires
		// the value to be a JSON string.
		return response ["field_responses"].AsArray ().Single (a => (string)a ["field_id"] == field) ["value"].GetValue<string> ();
	}

	/// <summary>
	/// A menu entry with an empty title, which these tests use as the form's send action.
	/// </summary>
	const string Send = "menu \"\"";

	[Fact]
	public void AFormShowsTheMessagesOfItsInvalidFieldsThenSendsItsAnswersAndAttachments ()
	{
		using var phone = new Phone ();
		var before = Received ("forms/report");
		// Sending the blank form shows each invalid field's message in the list, opens no dialog
		// and uploads nothing.
		var invalid = phone.Run ("wait", "menu home", "tap left_drawer 8", "wait", Send, "wait", "screen");
		Assert.Contains ("7: \"Vos coordonnées restent confidentielles.\"\n", invalid);
		Assert.Contains ("8: \"Objet *\" hint=\"Ex. : lampadaire en panne\" \"Entre 3 et 80 caractères.\"", invalid);
		Assert.Contains ("15: \"Téléphone\" \"\" \"Numéro invalide.\"", invalid);
		Assert.DoesNotContain ("dialog", invalid);
		Assert.Equal (before, Received ("forms/report"));

		// Fills the fields by their list position and picks the category and the date from
		// dialogs. It then sets the location and runs the photo steps on entries 3 and 4. The same
		// picture is picked twice, and the phone returns home before sending.
		phone.Run ("type recyclerview 8 Lampadaire en panne", "type recyclerview 9 Il ne s'allume plus.",
			"tap recyclerview 10 Spinner", "dialog Éclairage", "tap recyclerview 12 value_textview", "dialog 2027-01-04",
			"type recyclerview 14 jean@example.org", "type recyclerview 15 06 12 34 56 78", "location 46.2051 5.2258",
			"tap recyclerview 3", "photo", "wait", "tap recyclerview 4", "photo", "wait", "tap recyclerview 4", "photo", "wait",
			"tap recyclerview 5", "wait", "menu home", "wait");
		var sent = phone.Run (Send, "wait", "screen"); 
		// The same picture picked twice is two attachments.
		Assert.Contains ("2: \"4 pièces jointes\"", sent);
		Assert.Contains ("12: \"Rappel souhaité le\" \"04/01/2027\"", sent);
		Assert.Contains ("dialog \"\" \"Formulaire envoyé\\n", sent);
		var (zip, response) = NewResponse (before);
		using (zip)
			Assert.Equal (new[] { ".3gp", ".jpg", ".jpg", ".jpg", ".json" }, zip.Entries.Select (e => Path.GetExtension (e.Name)).OrderBy (e => e));
		Assert.Equal (46.2051, (double)response ["position"] ["latitude"]);
		Assert.Equal ("Lampadaire en panne", Answer (response, "f_subject"));
		Assert.Equal ("Éclairage", Answer (response, "f_category"));
		// The date picked as 2027-01-04 shows as 04/01/2027 on screen, but it is sent as midnight
		// UTC in ISO form.
		Assert.Equal ("2027-01-04T00:00:00Z", Answer (response, "f_callback"));
		Assert.Equal ("06 12 34 56 78", Answer (response, "f_phone"));
		// The app fills this answer itself; the test never types it.
		Assert.Equal ("app mobile", Answer (response, "source"));
		// Closing the confirmation dialog returns to the home screen.
		Assert.StartsWith ("HomeActivity", phone.Run ("dialog Terminé", "wait", "screen"));
	}

	[Fact]
	public void AnOfflineFormIsSavedAndListedThenSentAndRemoved ()
	{
		using var phone = new Phone ();
		var before = Received ("forms/report");
		// Drawer entry 9 opens a form that is saved on the phone instead of sent. The subject
		// holds a slash.
		var saved = phone.Run ("wait", "menu home", "tap left_drawer 9", "wait", "type recyclerview 8 Banc 1/2",
			"type recyclerview 9 Le banc du square.", "type recyclerview 14 jean@example.org", "type recyclerview 15 0612345678", Send, "wait", "screen");
		Assert.Contains ("dialog \"\" \"Formulaire enregistré\"", saved);
		Assert.Equal (before, Received ("forms/report"));
		Assert.Single (Directory.GetFiles (MobileDirectory.AppOfflineFormsDirectory));

		var list = phone.Run ("dialog Terminé", "wait", "tap left_drawer 10", "wait", "screen");
		// The list shows the slash of "Banc 1/2" as an underscore, while the answer later sent
		// keeps the slash.
		Assert.Contains ("\"Formulaire Banc 1_2\"", list);
		// Ticks the first saved form and sends it, which empties the list.
		var sent = phone.Run ("tap recyclerview 0 checked_imageview", "menu Envoyer", "wait", "screen");
		Assert.Contains ("empty_textview \"Aucun formulaire enregistré\"", sent);
		Assert.Contains ("dialog \"\" \"Formulaire envoyé\"", sent);
		var (zip, response) = NewResponse (before);
		// Only the parsed JSON is needed, so the archive is closed at once.
		zip.Dispose ();
		Assert.Equal ("Banc 1/2", Answer (response, "f_subject"));
		Assert.Empty (Directory.GetFiles (MobileDirectory.AppOfflineFormsDirectory));
	}

	[Fact]
	public void AnOfflineFormChosenInTheListIsDeleted ()
	{
		using var phone = new Phone ();
		// Saves an offline form, ticks it in the list and confirms the delete; both the list and
		// the offline folder end up empty.
		var deleted = phone.Run ("wait", "menu home", "tap left_drawer 9", "wait", "type recyclerview 8 Banc", "type recyclerview 9 Le banc du square.",
			"type recyclerview 14 jean@example.org", "type recyclerview 15 0612345678", Send, "wait", "dialog Terminé", "wait", "tap left_drawer 10", "wait",
			"tap recyclerview 0 checked_imageview", "menu Supprimer", "dialog Supprimer", "wait", "screen");
		Assert.Contains ("empty_textview \"Aucun formulaire enregistré\"", deleted);
		Assert.Empty (Directory.GetFiles (MobileDirectory.AppOfflineFormsDirectory));
	}

	[Fact]
	public void ThePostCardSharesThePhotoTakenAndTheLikeFactoryUploadsIt ()
	{
		using var phone = new Phone ();
		var before = Received ("pictures");
		// The first tap takes the photo, and the second tap shows the share icon and opens the
		// system chooser. Nothing is uploaded.
		var shared = phone.Run ("wait", "menu home", "tap left_drawer 11", "wait", "tap take_photo_frame_layout", "wait", "tap take_photo_frame_layout", "wait", "screen");
		Assert.Contains ("take_photo_imageview img:@drawable/ic_action_share", shared);
		Assert.Contains ("outside Intent { act=android.intent.action.CHOOSER", shared);
		Assert.Equal (before, Received ("pictures"));

		// Drawer entry 14 opens the card whose photo is uploaded once its OK dialog is closed.
		var liked = phone.Run ("menu home", "menu home", "wait", "tap left_drawer 14", "wait", "tap take_photo_frame_layout", "wait",
			"tap take_photo_frame_layout", "wait", "dialog OK", "wait", "screen");
		Assert.Contains ("dialog \"\" \"Photo envoyée\"", liked);
		// The camera's black frame under the first overlay, a translucent red cropped on both sides to cover it.
		using var picture = SkiaSharp.SKBitmap.Decode (Received ("pictures").Except (before).Single ());
		Assert.Equal ((1080, 1920), (picture.Width, picture.Height));
		// The centre pixel of the 1080 by 1920 picture. Its values go into the failure message.
		var pixel = picture.GetPixel (540, 960);
		Assert.True (pixel.Red > 40 && pixel.Green < 30 && pixel.Blue < 30, pixel.ToString ());
	}

	[Fact]
	public void WithTheServerDownAFormFailsToLoadAndToSendRetryWorksOnceItIsUpAndAFormLoadedOnceOpensFromTheCache ()
	{
		using var phone = new Phone ();
		phone.Run ("wait", "menu home");
		// With the server stopped before the form is opened, loading fails and a retry button is
		// shown.
		Phone.StopServer ();
		var failed = phone.Run ("tap left_drawer 8", "wait", "screen");
		Assert.Contains ("[Réessayer]", failed);
		Phone.StartServer ();
		var before = Received ("forms/report");
		phone.Run ("dialog Réessayer", "wait", "type recyclerview 8 Trou", "type recyclerview 9 Un trou.",
			"type recyclerview 14 a@b.fr", "type recyclerview 15 0612345678");
		// The form loaded after the retry; the server is stopped again so that sending fails, and
		// the next retry succeeds once it is up.
		Phone.StopServer ();
		var notSent = phone.Run (Send, "wait", "screen");
		Assert.Contains ("[Réessayer]", notSent);
		Phone.StartServer ();
		Assert.Contains ("\"Formulaire envoyé\\n", phone.Run ("dialog Réessayer", "wait", "screen"));
		var (zip, response) = NewResponse (before);
		zip.Dispose ();
		Assert.Equal ("Trou", Answer (response, "f_subject"));
		// With the server down once more, the form still opens from the copy kept by the earlier
		// load. The server is then restarted for the tests that follow.
		Phone.StopServer ();
		Assert.Contains ("8: \"Objet *\" hint=", phone.Run ("dialog Terminé", "wait", "tap left_drawer 8", "wait", "screen"));
		Phone.StartServer ();
	}
}
