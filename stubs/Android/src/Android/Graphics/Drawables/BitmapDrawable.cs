// Stand-in for Android.Graphics.Drawables.BitmapDrawable (Android host): a drawable showing a bitmap (none for a
// blank placeholder); its intrinsic size is the bitmap's.
using System.IO;
using Android.Content.Res;

namespace Android.Graphics.Drawables
{
	public class BitmapDrawable : Drawable
	{
		int _alpha = 255;

		public BitmapDrawable ()
		{
		}

		public BitmapDrawable (Bitmap bitmap)
		{
			Bitmap = bitmap;
		}

		public BitmapDrawable (Resources res, Bitmap bitmap)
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

		public override int IntrinsicWidth {
			get { return Bitmap == null ? -1 : Bitmap.Width; }
		}

		public override int IntrinsicHeight {
			get { return Bitmap == null ? -1 : Bitmap.Height; }
		}

		public override int Opacity {
			get { return -3; }
		}

		public override void Draw (Canvas canvas)
		{
		}

		public override void SetAlpha (int alpha)
		{
			_alpha = alpha;
		}

		public override void SetColorFilter (ColorFilter colorFilter)
		{
		}
	}
}
