// Stand-in for Android.Graphics.Color (Android host): a colour as one ARGB int.
using System;

namespace Android.Graphics
{
	public struct Color
	{
		readonly int _argb;

		public Color (int argb)
		{
			_argb = argb;
		}

		public Color (int r, int g, int b, int a) : this ((a & 0xff) << 24 | (r & 0xff) << 16 | (g & 0xff) << 8 | (b & 0xff))
		{
		}

		public static Color Black { get { return new Color (unchecked ((int)0xff000000)); } }
		public static Color White { get { return new Color (unchecked ((int)0xffffffff)); } }
		public static Color Gray { get { return new Color (unchecked ((int)0xff888888)); } }
		public static Color Transparent { get { return new Color (0); } }
		public static Color SkyBlue { get { return new Color (unchecked ((int)0xff87ceeb)); } }
		public static Color LimeGreen { get { return new Color (unchecked ((int)0xff32cd32)); } }

		public byte A { get { return (byte)(_argb >> 24); } }
		public byte R { get { return (byte)(_argb >> 16); } }
		public byte G { get { return (byte)(_argb >> 8); } }
		public byte B { get { return (byte)_argb; } }

		public int ToArgb ()
		{
			return _argb;
		}

		public static Color Argb (int alpha, int red, int green, int blue)
		{
			return new Color (red, green, blue, alpha);
		}

		public static void ColorToHSV (Color color, float[] hsv)
		{
			float r = color.R / 255f, g = color.G / 255f, b = color.B / 255f;
			float max = Math.Max (r, Math.Max (g, b)), min = Math.Min (r, Math.Min (g, b)), delta = max - min;
			float h = 0;
			if (delta > 0) {
				if (max == r)
					h = 60 * (((g - b) / delta) % 6);
				else if (max == g)
					h = 60 * ((b - r) / delta + 2);
				else
					h = 60 * ((r - g) / delta + 4);
			}
			hsv [0] = h < 0 ? h + 360 : h;
			hsv [1] = max == 0 ? 0 : delta / max;
			hsv [2] = max;
		}

		public static Color HSVToColor (float[] hsv)
		{
			// Saturation and value are not clamped to 0..1 here, unlike Android, which pins them.
			float h = hsv [0] % 360, s = hsv [1], v = hsv [2];
			float c = v * s, x = c * (1 - Math.Abs ((h / 60) % 2 - 1)), m = v - c;
			float r, g, b;
			if (h < 60) { r = c; g = x; b = 0; }
			else if (h < 120) { r = x; g = c; b = 0; }
			else if (h < 180) { r = 0; g = c; b = x; }
			else if (h < 240) { r = 0; g = x; b = c; }
			else if (h < 300) { r = x; g = 0; b = c; }
			else { r = c; g = 0; b = x; }
			return new Color ((int)Math.Round ((r + m) * 255), (int)Math.Round ((g + m) * 255), (int)Math.Round ((b + m) * 255), 255);
		}

		public static implicit operator int (Color color)
		{
			return color._argb;
		}

		public override string ToString ()
		{
			return "#" + ((uint)_argb).ToString ("x8");
		}
	}
}
