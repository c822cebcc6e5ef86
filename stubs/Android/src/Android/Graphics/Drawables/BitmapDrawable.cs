// Stand-in for Android.Graphics.Drawables.BitmapDrawable (Android host): a drawable showing a bitmap (none for a
// blank placeholder); its intrinsic size is the bitmap's, and it draws the bitmap into its bounds.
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

		// Draws the bitmap scaled into the bounds, with the drawable's alpha; what lies outside the canvas is cropped.
		public override void Draw (Canvas canvas)
		{
			int width = Bounds.Width (), height = Bounds.Height ();
			if (Bitmap == null || width <= 0 || height <= 0)
				return;
			var pixels = Bitmap.Data != null ? ImageCodec.Decode (Bitmap.Data, width, height) : Bitmap.CreateScaledBitmap (Bitmap, width, height, false).Pixels;
			for (var y = 0; y < height; y++) {
				for (var x = 0; x < width; x++) {
					var color = new Color (pixels [y * width + x]);
					canvas.Plot (Bounds.Left + x, Bounds.Top + y, new Color (color.R, color.G, color.B, color.A * _alpha / 255));
				}
			}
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
