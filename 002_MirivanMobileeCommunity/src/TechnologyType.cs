/*
 * Scan technologies numbered from 0, so the default value is QRCode.
 */
namespace Mirivan.Mobile.eCommunity
{
	public enum TechnologyType
	{
		QRCode = 0,
		NFC = 1,
		BLE = 2,
		GPS = 3
	}
}
