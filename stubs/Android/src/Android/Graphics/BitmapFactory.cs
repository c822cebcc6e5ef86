// Stand-in for Android.Graphics.BitmapFactory (Android host): makes bitmaps from files and bytes (PNG, JPEG,
// GIF), sized from the image's header and scaled by InTargetDensity / InDensity as on Android.
using System;
using System.IO;

namespace Android.Graphics
{
	public class BitmapFactory : Java.Lang.Object
	{
		public class Options : Java.Lang.Object
		{
			public int InDensity { get; set; }
			public int InTargetDensity { get; set; }
			public int OutWidth { get; set; }
			public int OutHeight { get; set; }
		}

		public static Bitmap DecodeFile (string pathName)
		{
			return DecodeFile (pathName, null);
		}

		public static Bitmap DecodeFile (string pathName, Options opts)
		{
			return File.Exists (pathName) ? Decode (File.ReadAllBytes (pathName), opts) : null;
		}

		public static Bitmap DecodeByteArray (byte[] data, int offset, int length)
		{
			var bytes = new byte[length];
			Array.Copy (data, offset, bytes, 0, length);
			return Decode (bytes, null);
		}

		// Like Android, bytes that are no image give null.
		static Bitmap Decode (byte[] data, Options opts)
		{
			int width, height;
			if (!ImageCodec.ReadSize (data, out width, out height))
				return null;
			if (opts != null) {
				opts.OutWidth = width;
				opts.OutHeight = height;
				if (opts.InDensity > 0 && opts.InTargetDensity > 0 && opts.InDensity != opts.InTargetDensity) {
					width = Math.Max (1, (int)(width * opts.InTargetDensity / (double)opts.InDensity + 0.5));
					height = Math.Max (1, (int)(height * opts.InTargetDensity / (double)opts.InDensity + 0.5));
				}
			}
			return new Bitmap (data, width, height);
		}
	}
}
