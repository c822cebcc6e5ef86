// Stand-in for Android.Content.Context (Android host): the app's environment, here its assets.
namespace Android.Content
{
	public class Context
	{
		public virtual Android.Content.Res.AssetManager Assets { get; set; }
	}
}
