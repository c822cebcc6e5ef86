using ActiveRecord.Mobile;
using Mirivan.Mobile.eCommunity;
using Xunit;
using static CircuitTests;

/// <summary>Codes read by the QR scanner (ecommunity://flash_qrcode, the left menu's last service), an NFC tag or a
/// browser (a VIEW intent on the tour host), resolved by ScanService: a step marker opens its circuit at that step,
/// another tag number an item by its flash id, an unlock code its circuit, any other URL its page.</summary>
public class ScanTests
{
	// The left menu stays open under the screens it opens.
	const string Scan = "tap left_drawer 15|wait|scan ";

	[Fact]
	public void TheScannerAnNfcTagAndABrowserOpenTheStepItemOrPageOfTheirCode ()
	{
		using var phone = new Phone ();
		var unknown = Go (phone, "open http://tour.example/t/v/521?l=fr|wait|screen");
		Assert.StartsWith ("ItemActivity\n  status_textview \"Aucun résultat\"\n", unknown);

		Assert.StartsWith ("QRCodeActivity \"Flasher un QR code\"\n", phone.Run ("back", "wait", "menu home", "tap left_drawer 15", "wait", "screen"));
		var item = phone.Run ("scan http://tour.example/t/v/1001?l=fr", "wait", "screen");
		Assert.StartsWith ("ItemActivity", item);
		Assert.Contains ("\"Construite au XIIe siècle, l'église conserve un portail sculpté et des fresques.\"", item);
		Assert.Contains ("textview \"Quiz de l'église\"", item);
		Assert.Contains ("Le musée présente les métiers d'autrefois.", phone.RunLine ("back|wait|" + Scan + "http://aggregator.example/?id=1002|wait|screen"));
		var page = phone.RunLine ("back|wait|" + Scan + "http://tour.example/t/v/511|wait|screen");
		Assert.StartsWith ("WebActivity", page);
		Assert.Contains ("webview url=http://tour.example/t/v/511\n", page);
		Assert.Contains ("webview url=http://tour.example/qr/1001\n", phone.RunLine ("back|wait|" + Scan + "http://tour.example/qr/1001|wait|screen"));
		Assert.StartsWith ("HomeActivity", phone.RunLine ("back|wait|" + Scan + "CODE-INCONNU|wait|screen"));

		var step = phone.Run ("tap left_drawer 7", "wait", "open http://tour.example/t/v/521?l=fr", "wait", "screen");
		Assert.StartsWith ("CircuitActivity\n", step);
		Assert.Contains ("    3: \"En cours\" *\n", step);
		Assert.Contains ("title_textview \"Rue des Tisserands\"", step);
		Assert.Equal ("st3", Circuit.Find ("c_old_town").CurrentStepId);
		Assert.Contains ("title_textview \"Place de l'Église\"", phone.Run ("nfc http://tour.example/t/v/502?l=fr", "wait", "screen"));
		Assert.StartsWith ("ItemActivity\n  status_textview \"Aucun résultat\"\n", phone.Run ("nfc http://tour.example/t/v/501?l=fr", "wait", "screen"));
		Assert.Equal ("st1", Circuit.Find ("c_old_town").CurrentStepId);
		Assert.Contains (ActiveModel<Step>.All (), s => s.Locked);
		Assert.StartsWith ("CircuitActivity\n", phone.Run ("nfc http://tour.example/unlock/vieux-bourg", "wait", "screen"));
		Assert.DoesNotContain (ActiveModel<Step>.All (), s => s.CircuitId == "c_old_town" && s.Locked);
	}
}
