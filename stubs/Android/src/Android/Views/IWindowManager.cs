// Stand-in for Android.Views.IWindowManager (Android host): the window service and its screen.
namespace Android.Views
{
	public interface IWindowManager
	{
		Display DefaultDisplay { get; }
	}

	internal class WindowManager : Java.Lang.Object, IWindowManager
	{
		readonly Android.Content.Res.Resources _resources;

		public WindowManager (Android.Content.Res.Resources resources)
		{
			_resources = resources;
		}

		public Display DefaultDisplay {
			get { return new Display (_resources.DisplayMetrics); }
		}
	}
}
