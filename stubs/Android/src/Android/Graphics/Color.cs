// Stand-in for Android.Graphics.Color (Android host): a colour as one ARGB int.
namespace Android.Graphics
{
	public struct Color
	{
		readonly int _argb;

		public Color (int argb)
		{
			_argb = argb;
		}

		public static Color Argb (int alpha, int red, int green, int blue)
		{
			return new Color ((alpha & 0xff) << 24 | (red & 0xff) << 16 | (green & 0xff) << 8 | (blue & 0xff));
		}

		public static implicit operator int (Color color)
		{
			return color._argb;
		}
	}
}
