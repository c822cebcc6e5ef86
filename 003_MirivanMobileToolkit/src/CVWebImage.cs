/*
 * Wraps an Android BitmapDrawable built from decoded image bytes or from a file path.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Content.Res;
using Android.Media;
using System.IO;

namespace Mirivan.Mobile.Toolkit
{
	public class CVWebImage : BitmapDrawable
	{
		public static CVWebImage FromBytes (byte[] bytes, string filePath = null)
		{
			// Throws only when neither source is given.
			if (bytes == null && filePath == null) {
				throw new ArgumentNullException ("bytes, filePath", "You must provide bytes or filePath to construct a new image");
			}

			// When both are given, the bytes win and the file path is ignored.
			if (bytes == null) {
				return new CVWebImage (BitmapFactory.DecodeFile (filePath));
			}

			return new CVWebImage (BitmapFactory.DecodeByteArray (bytes, 0, bytes.Length));
		}

		public CVWebImage (string s) : base ()
		{
		}

		public CVWebImage (Bitmap b) : base (b)
		{
		}

		public CVWebImage (Resources res, Stream @is) : base (res, @is)
		{
		}
	}
}
