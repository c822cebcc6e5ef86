// Stand-in for Android.Views.WindowFeatures (Android host): optional window features.
namespace Android.Views
{
	public enum WindowFeatures
	{
		IndeterminateProgress = 5
	}
}
