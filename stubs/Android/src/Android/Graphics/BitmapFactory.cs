// Stand-in for Android.Graphics.BitmapFactory (Android host): makes bitmaps from files and bytes.
using System;
using System.IO;

namespace Android.Graphics
{
	public class BitmapFactory : Java.Lang.Object
	{
		public static Bitmap DecodeFile (string pathName)
		{
			return File.Exists (pathName) ? new Bitmap (File.ReadAllBytes (pathName)) : null;
		}

		public static Bitmap DecodeByteArray (byte[] data, int offset, int length)
		{
			var bytes = new byte[length];
			Array.Copy (data, offset, bytes, 0, length);
			return new Bitmap (bytes);
		}
	}
}
