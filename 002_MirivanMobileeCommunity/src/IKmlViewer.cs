/*
 * Contract for displaying a KML file given its path.
 */
namespace Mirivan.Mobile.eCommunity
{
	public interface IKmlViewer
	{
		void DisplayKmlAtPath (string kmlPath);
	}
}
