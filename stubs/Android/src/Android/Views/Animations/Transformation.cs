// Stand-in for Android.Views.Animations.Transformation (Android host): what an animation step changes.
namespace Android.Views.Animations
{
	public class Transformation : Java.Lang.Object
	{
	}
}
