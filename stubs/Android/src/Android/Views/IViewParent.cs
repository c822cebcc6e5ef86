// Stand-in for Android.Views.IViewParent (Android host): what holds a view.
namespace Android.Views
{
	public interface IViewParent
	{
		IViewParent Parent { get; }
	}
}
