// Stand-in for Android.Graphics.Bitmap (Android host): an image of a size and configuration. A decoded bitmap
// keeps the bytes it came from (and gives them back when compressed to JPEG untouched from a JPEG); a created
// one has ARGB pixels that canvases draw into, compressed as baseline JPEG.
using System.IO;

namespace Android.Graphics
{
	public sealed class Bitmap : Java.Lang.Object
	{
		public sealed class Config : Java.Lang.Object
		{
			public static readonly Config Argb8888 = new Config ();
			public static readonly Config Rgb565 = new Config ();

			Config ()
			{
			}
		}

		public sealed class CompressFormat : Java.Lang.Object
		{
			public static readonly CompressFormat Jpeg = new CompressFormat ();

			CompressFormat ()
			{
			}
		}

		int[] _pixels;

		Bitmap (int width, int height, Config config)
		{
			Width = width;
			Height = height;
			BitmapConfig = config;
		}

		internal Bitmap (byte[] data, int width, int height) : this (width, height, Config.Argb8888)
		{
			Data = data;
		}

		public int Width { get; private set; }
		public int Height { get; private set; }
		public Config BitmapConfig { get; private set; }

		// The encoded image the bitmap was decoded from, while nothing has drawn on it.
		internal byte[] Data { get; private set; }

		// The pixels, ARGB, row by row; asking for them to draw drops the decoded bytes.
		internal int[] Pixels {
			get {
				Data = null;
				return _pixels ?? (_pixels = new int[Width * Height]);
			}
		}

		public static Bitmap CreateBitmap (int width, int height, Config config)
		{
			if (width <= 0 || height <= 0)
				throw new System.ArgumentException ("width and height must be > 0");
			return new Bitmap (width, height, config);
		}

		public static Bitmap CreateScaledBitmap (Bitmap src, int dstWidth, int dstHeight, bool filter)
		{
			var scaled = CreateBitmap (dstWidth, dstHeight, src.BitmapConfig);
			if (src._pixels != null) {
				for (var y = 0; y < dstHeight; y++)
					for (var x = 0; x < dstWidth; x++)
						scaled.Pixels [y * dstWidth + x] = src._pixels [(y * src.Height / dstHeight) * src.Width + x * src.Width / dstWidth];
			}
			return scaled;
		}

		public bool Compress (CompressFormat format, int quality, Stream stream)
		{
			if (Data != null && !ImageCodec.IsPng (Data)) {
				stream.Write (Data, 0, Data.Length);
				return true;
			}
			var pixels = _pixels ?? new int[Width * Height];
			var bytes = ImageCodec.EncodeJpeg (pixels, Width, Height, quality);
			stream.Write (bytes, 0, bytes.Length);
			return true;
		}
	}
}
