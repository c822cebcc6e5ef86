// Stand-in for Android.Media.AudioSource (Android host): where a recorder takes its sound from.
namespace Android.Media
{
	public enum AudioSource
	{
		Mic = 1
	}
}
