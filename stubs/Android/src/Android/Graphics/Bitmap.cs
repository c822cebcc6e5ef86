// Stand-in for Android.Graphics.Bitmap (Android host): a decoded image, here the bytes it was decoded from.
namespace Android.Graphics
{
	public class Bitmap : Java.Lang.Object
	{
		internal Bitmap (byte[] data)
		{
			Data = data;
		}

		internal byte[] Data { get; private set; }
	}
}
