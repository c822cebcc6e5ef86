// Stand-in for Android.Views.Animations.Dimension (Android host): what an animation's pivot is relative to.
namespace Android.Views.Animations
{
	public enum Dimension
	{
		Absolute = 0,
		RelativeToSelf = 1,
		RelativeToParent = 2
	}
}
