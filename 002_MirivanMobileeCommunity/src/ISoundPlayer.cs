/*
 * Plays a sound given a file name, and stops playback.
 */
namespace Mirivan.Mobile.eCommunity
{
	public interface ISoundPlayer
	{
		void PlaySound (string filename);

		void StopSound ();
	}
}
