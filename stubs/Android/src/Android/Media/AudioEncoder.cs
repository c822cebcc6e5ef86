// Stand-in for Android.Media.AudioEncoder (Android host): the codec a recorder encodes sound with.
namespace Android.Media
{
	public enum AudioEncoder
	{
		AmrNb = 1
	}
}
