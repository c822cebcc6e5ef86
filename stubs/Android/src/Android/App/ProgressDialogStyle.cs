// Stand-in for Android.App.ProgressDialogStyle (Android host): spinner or horizontal bar.
namespace Android.App
{
	public enum ProgressDialogStyle
	{
		Spinner = 0,
		Horizontal = 1
	}
}
