// Stand-in for Android.Views.LayerType (Android host): how a view is drawn off screen.
namespace Android.Views
{
	public enum LayerType
	{
		None = 0,
		Software = 1,
		Hardware = 2
	}
}
