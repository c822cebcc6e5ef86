// Stand-in for Android.Widget.Orientation (Android host): how a linear layout stacks its children.
namespace Android.Widget
{
	public enum Orientation
	{
		Horizontal = 0,
		Vertical = 1
	}
}
