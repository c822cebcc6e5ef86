// Stand-in for Android.Graphics.Typeface (Android host): a font: a file of the app's assets, and its style.
using Android.Content.Res;

namespace Android.Graphics
{
	public class Typeface : Java.Lang.Object
	{
		Typeface (string path, TypefaceStyle style)
		{
			Path = path;
			Style = style;
		}

		public string Path { get; private set; }
		public TypefaceStyle Style { get; private set; }

		public bool IsBold {
			get { return (Style & TypefaceStyle.Bold) != 0; }
		}

		public bool IsItalic {
			get { return (Style & TypefaceStyle.Italic) != 0; }
		}

		// Like Android, a font missing from the assets throws.
		public static Typeface CreateFromAsset (AssetManager mgr, string path)
		{
			mgr.Open (path).Dispose ();
			return new Typeface (path, TypefaceStyle.Normal);
		}

		public static Typeface Create (Typeface family, TypefaceStyle style)
		{
			return new Typeface (family == null ? null : family.Path, style);
		}
	}
}
