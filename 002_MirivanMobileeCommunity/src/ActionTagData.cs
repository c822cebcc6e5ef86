/*
 * Holds which of NFC, QR and BLE a tag mini game accepts, each expected identifier, and both
 * result messages.
 */
namespace Mirivan.Mobile.eCommunity
{
	public class ActionTagData
	{
		public bool NFCEnabled { get; set; }
		public bool QREnabled { get; set; }
		public bool BLEEnabled { get; set; }
		public string NFCId { get; set; }
		public string QRId { get; set; }
		public string BLEId { get; set; }
		public string CorrectAnswer { get; set; }
		public string WrongAnswer { get; set; }
	}
}
