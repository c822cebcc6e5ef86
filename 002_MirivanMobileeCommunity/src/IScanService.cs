/*
 * Contract that receives a scanned URL string and its TechnologyType.
 */
namespace Mirivan.Mobile.eCommunity
{
	public interface IScanService
	{
		void ScanUrl (string url, TechnologyType type);
	}
}
