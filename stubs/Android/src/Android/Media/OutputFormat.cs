// Stand-in for Android.Media.OutputFormat (Android host): the file format a recorder writes.
namespace Android.Media
{
	public enum OutputFormat
	{
		ThreeGpp = 1
	}
}
