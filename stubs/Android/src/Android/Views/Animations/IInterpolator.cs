// Stand-in for Android.Views.Animations.IInterpolator (Android host): maps elapsed time to progress.
namespace Android.Views.Animations
{
	public interface IInterpolator
	{
		float GetInterpolation (float input);
	}
}
