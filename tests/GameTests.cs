/*
 * Plays each kind of game on the emulated phone, on a circuit's steps and in the encyclopedia. It
 * checks the dialogs the app shows and whether the stored GameAction records are marked answered
 * or seen. Most games are reached by ToSteps: the ToCircuit path from CircuitTests, then the
 * circuit's unlock code is scanned and the steps tab opened. Screen text is matched with its
 * newlines and indentation, so these are part of each expected string.
 */
using System.Linq;
using ActiveRecord.Mobile;
using Mirivan.Mobile.eCommunity;
using Xunit;
using static CircuitTests;

/// <summary>The games of a circuit's steps, encyclopedia and items, the circuit's steps opened with its unlock code.</summary>
public class GameTests
{
	/// <summary>
	/// Commands joined with "|" for Go. Scanning VIEUXBOURG opens the circuit's steps, and tab 1
	/// lists them.
	/// </summary>
	const string ToSteps = ToCircuit + "|menu Flasher un QR code|wait|scan VIEUXBOURG|wait|tap tab_layout 1|wait";

	/// <summary>
	/// Looks up the stored game record by id, in the storage the app on the phone writes to.
	/// </summary>
	static GameAction Action (string id) => ActiveModel<GameAction>.Find (id);

	[Fact]
	public void AnsweredGamesTakeAWrongAnswerThenTheRightOne ()
	{
		using var phone = new Phone ();
		var quiz = Go (phone, ToSteps + "|tap recyclerview 0|wait|tap \"Jeux\"|wait|screen");
		Assert.StartsWith ("ActionQuizActivity\n", quiz);
		Assert.Contains ("description_textview \"Combien de saints sont sculptés sur le portail ?\"\n", quiz);
		// A wrong choice shows the right count in a dialog and leaves the game not answered
		// correctly.
		Assert.Contains ("dialog \"\" \"Non, il y en a douze.\"", phone.Run ("tap \"Quatre\"", "tap validate_textview", "wait", "screen"));
		Assert.False (Action ("ca_quiz").AnsweredCorrectly);
		var right = phone.Run ("dialog OK", "tap \"Douze\"", "tap validate_textview", "wait", "screen");
		Assert.Contains ("description_textview \"Il y en a douze.\"\ndialog \"\" \"Exact !\"", right);
		Assert.True (Action ("ca_quiz").AnsweredCorrectly);

		// Back to the step list, then the second step, whose games are the clock, the plaque and
		// the foot of the tower.
		var games = phone.Run ("dialog OK", "back", "back", "wait", "tap recyclerview 1", "wait", "tap \"Jeux\"", "wait", "screen");
		Assert.Contains ("0: img:@drawable/ic_action_4 \"L'horloge\"\n    1: img:@drawable/ic_action_6 \"La plaque\"\n    2: img:@drawable/ic_action_8 \"Au pied de la tour\"\n", games);
		// A year typed as the answer: 1600 is refused, 1580 wins.
		Assert.Contains ("\"Ce n'est pas la bonne année.\"", phone.Run ("tap recyclerview 0", "wait", "type EditText 1600", "tap validate_textview", "wait", "screen"));
		Assert.Contains ("\"Bravo !\"", phone.Run ("dialog OK", "type EditText 1580", "tap validate_textview", "wait", "screen"));

		var tag = phone.Run ("dialog OK", "back", "wait", "tap recyclerview 1", "wait", "screen");
		// The tag game offers QR code, NFC and Bluetooth searching.
		Assert.Contains ("ImageView img:@drawable/ic_flash_qrcode\n  ImageView img:@drawable/ic_nfc_white_48dp\n  ImageView img:@drawable/ic_bluetooth_searching_white_48dp\n", tag);
		// A QR code from another place is refused; the NFC tag read next is the right one.
		var wrongTag = phone.Run ("tap img:@drawable/ic_flash_qrcode", "wait", "scan http://tour.example/q/fontaine", "wait", "screen");
		Assert.StartsWith ("ActionTagActivity\n", wrongTag);
		Assert.Contains ("dialog \"\" \"Ce n'est pas la bonne plaque.\"", wrongTag);
		Assert.Contains ("Vous l'avez trouvée !\"\ndialog \"\" \"C'est la bonne plaque.\"", phone.Run ("dialog OK", "nfc nfc-beffroi", "wait", "screen"));

		// The location game: at 46.2100, 5.2200 the player is told to keep trying, and at 46.2047,
		// 5.2271 the game is won.
		var far = phone.Run ("dialog OK", "back", "wait", "tap recyclerview 2", "wait", "location 46.2100 5.2200", "wait", "tap validate_textview", "wait", "screen");
		Assert.Contains ("dialog \"\" \"Encore un effort.\"", far);
		Assert.Contains ("dialog \"\" \"Vous y êtes !\"", phone.Run ("dialog OK", "location 46.2047 5.2271", "wait", "tap validate_textview", "wait", "screen"));

		var puzzle = phone.Run ("dialog OK", "back", "back", "back", "wait", "tap recyclerview 2", "wait", "tap \"Jeux\"", "wait", "screen");
		// The HTML game is a local file in a web view. The test calls Ecommunity.Lose() and then
		// Ecommunity.Win() in the page, and the app answers with a retry dialog and then a success
		// dialog.
		Assert.Contains ("webview url=file://", puzzle);
		Assert.Contains ("/ca_html/index.html\n", puzzle);
		Assert.Contains ("dialog \"\" \"Réessayez\"", phone.Run ("js webview Ecommunity.Lose()", "wait", "screen"));
		Assert.Contains ("conclusion_textview \"Le tissu est reconstitué !\"\ndialog \"\" \"Bravo !\"", phone.Run ("dialog OK", "js webview Ecommunity.Win()", "wait", "screen"));
		// The four games played on the second and third steps are all now stored as answered
		// correctly.
		Assert.True (new [] { "ca_simple", "ca_tag", "ca_geo", "ca_html" }.All (id => Action (id).AnsweredCorrectly));
	}

	[Fact]
	public void TheChronoGameIsWonByFindingItsPlacesByBeaconAndQrCode ()
	{
		using var phone = new Phone ();
		// The fourth step's treasure hunt, timed once its go button is tapped.
		var go = Go (phone, ToSteps + "|tap recyclerview 3|wait|tap \"Course au trésor\"|wait|screen");
		Assert.StartsWith ("ActionChronoGameActivity\n", go);
		Assert.Contains ("imageview img:park.png", go);
		var hunt = phone.Run ("tap go_button_layout", "wait", "screen");
		// Only the start of the countdown is matched, since its seconds move while the test runs.
		Assert.Contains ("remaining_time_textview \"4:5", hunt);
		Assert.Contains ("0: img:@drawable/ic_flash_qrcode \"Le kiosque\"\n", hunt);
		// Two readings of the same beacon UUID. Until then waits for La fontaine to head the list
		// with the QR icon, with Le kiosque below it.
		phone.Run ("beacon 5A1B0C3D-2E4F-4A6B-8C7D-9E0F1A2B3C4D 7 3");
		phone.Run ("beacon 5A1B0C3D-2E4F-4A6B-8C7D-9E0F1A2B3C4D 7 1");
		Until (phone, "0: img:@drawable/ic_flash_qrcode \"La fontaine\"\n    1: \"Le kiosque\"\n");
		// Scanning the kiosk's code leaves La fontaine to find; scanning the fountain's code then
		// wins the hunt in time.
		Assert.Contains ("0: img:@drawable/ic_flash_qrcode \"La fontaine\"\n", phone.Run ("tap img:@drawable/ic_flash_qrcode", "wait", "scan http://tour.example/q/kiosque", "wait", "screen"));
		var won = phone.Run ("tap img:@drawable/ic_flash_qrcode", "wait", "scan http://tour.example/q/fontaine", "wait", "screen");
		Assert.Contains ("imageview img:photo1.png\n  description_textview \"Trésor trouvé !\"\ndialog \"\" \"Réussi dans les temps !\"", won);
		Assert.True (Action ("ca_chrono").AnsweredCorrectly);
	}

	[Fact]
	public void PicturesSoundsVideosGalleriesAndEventsShowTheirContent ()
	{
		using var phone = new Phone ();
		// Drawer entry 1 and two list taps reach an item whose gallery shows the first of its two
		// pictures.
		var item = Go (phone, "menu home|tap left_drawer 1|wait|tap recyclerview 1|wait|tap recyclerview 2|wait|tap \"Les collections\"|wait|screen");
		Assert.StartsWith ("ActionGalleryActivity\n", item);
		Assert.Contains ("pager page 0 of 2\n    ImageView img:museum.png\n", item);

		// Four backs, then ToSteps without its leading "menu home|" command, then the first step's
		// picture game.
		var picture = phone.RunLine (string.Join ("|", Enumerable.Repeat ("back", 4)) + "|wait|" + ToSteps.Substring ("menu home|".Length) + "|tap recyclerview 0|wait|tap \"Photo d'époque\"|wait|screen");
		Assert.StartsWith ("ActionPictureActivity\n", picture);
		Assert.Contains ("description_webview url=about:blank \"La place en 1910.\"\n  ImageView img:photo1.png\n", picture);
		var sound = phone.Run ("back", "back", "wait", "tap recyclerview 2", "wait", "tap \"Le bruit du métier\"", "wait", "screen");
		// The sound plays in a VideoView under the item's picture.
		Assert.Contains ("ImageView img:museum.png\n  VideoView video=http://tour.example/media/loom.wav playing\n", sound);
		var video = phone.Run ("back", "back", "wait", "tap recyclerview 3", "wait", "tap \"Le kiosque en musique\"", "wait", "screen");
		Assert.Contains ("VideoView video=http://tour.example/media/kiosque.mp4 playing\n", video);

		// In the encyclopedia menu, the second entry is a gallery, and the first leads through
		// another list to an event.
		var gallery = phone.Run ("back", "back", "wait", "menu Encyclopédie", "wait", "tap recyclerview 1", "wait", "screen");
		Assert.StartsWith ("ActionGalleryActivity\n", gallery);
		Assert.Contains ("pager page 0 of 2\n    ImageView img:photo1.png\n", gallery);
		var feast = phone.Run ("back", "tap recyclerview 0", "wait", "tap recyclerview 0", "wait", "screen");
		Assert.Contains ("\"Chaque année en novembre.\"\n  AppTextView \"Du ", feast);
		Assert.Contains ("pager page 0 of 1\n    ImageView img:market.png\n", feast);
		// These games are only viewed, so Seen is checked here instead of AnsweredCorrectly.
		Assert.True (new [] { "ca_picture", "ca_sound", "ca_video", "ca_gallery", "ca_event" }.All (id => Action (id).Seen));
	}
}
