// Stand-in for Android.Graphics.SurfaceTexture (Android host): the image stream of a texture view.
namespace Android.Graphics
{
	public class SurfaceTexture : Java.Lang.Object
	{
		public SurfaceTexture (int texName)
		{
		}
	}
}
