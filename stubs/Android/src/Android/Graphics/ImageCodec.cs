// Stand-in for the Android host's image codecs (Skia, through SkiaSharp): reads the size and the scaled pixels of
// an encoded image and writes ARGB pixels as JPEG.
using System.Runtime.InteropServices;
using SkiaSharp;

namespace Android.Graphics
{
	internal static class ImageCodec
	{
		public static bool IsPng (byte[] data)
		{
			return data.Length > 8 && data [0] == 0x89 && data [1] == (byte)'P' && data [2] == (byte)'N' && data [3] == (byte)'G';
		}

		public static bool ReadSize (byte[] data, out int width, out int height)
		{
			width = height = 0;
			using (var codec = SKCodec.Create (new SKMemoryStream (data))) {
				if (codec == null)
					return false;
				width = codec.Info.Width;
				height = codec.Info.Height;
				return true;
			}
		}

		// The encoded image's pixels, ARGB, scaled to width x height.
		public static int[] Decode (byte[] data, int width, int height)
		{
			using (var image = SKBitmap.Decode (data))
			using (var scaled = image.Resize (new SKImageInfo (width, height, SKColorType.Bgra8888, SKAlphaType.Unpremul), SKSamplingOptions.Default)) {
				var argb = new int[width * height];
				Marshal.Copy (scaled.GetPixels (), argb, 0, argb.Length);
				return argb;
			}
		}

		public static byte[] EncodeJpeg (int[] argb, int width, int height, int quality)
		{
			// An ARGB int is B, G, R, A in memory on a little-endian machine.
			using (var bitmap = new SKBitmap (new SKImageInfo (width, height, SKColorType.Bgra8888, SKAlphaType.Unpremul))) {
				Marshal.Copy (argb, 0, bitmap.GetPixels (), argb.Length);
				using (var data = bitmap.Encode (SKEncodedImageFormat.Jpeg, quality))
					return data.ToArray ();
			}
		}
	}
}
