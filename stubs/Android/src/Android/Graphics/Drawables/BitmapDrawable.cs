// Stand-in for Android.Graphics.Drawables.BitmapDrawable (Android host): a drawable showing a bitmap.
using System.IO;
using Android.Content.Res;

namespace Android.Graphics.Drawables
{
	public class BitmapDrawable : Drawable
	{
		public BitmapDrawable ()
		{
		}

		public BitmapDrawable (Bitmap bitmap)
		{
			Bitmap = bitmap;
		}

		public BitmapDrawable (Resources res, Stream @is)
		{
			var bytes = new MemoryStream ();
			@is.CopyTo (bytes);
			Bitmap = BitmapFactory.DecodeByteArray (bytes.ToArray (), 0, (int)bytes.Length);
		}

		public Bitmap Bitmap { get; private set; }
	}
}
