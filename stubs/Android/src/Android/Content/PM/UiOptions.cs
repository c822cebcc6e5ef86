// Stand-in for Android.Content.PM.UiOptions (Android host): extra UI options of an activity.
namespace Android.Content.PM
{
	public enum UiOptions
	{
		None = 0,
		SplitActionBarWhenNarrow = 1
	}
}
