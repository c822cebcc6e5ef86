using System;

namespace Mirivan.Mobile.Toolkit
{
	/// <summary>
	/// Expected format of the CVColor hex format.
	/// </summary>
	public enum CVColorFormat
	{
		/// <summary>
		/// R-R, G-G, B-B
		/// </summary>
		RRGGBB,
		/// <summary>
		/// R-R, G-G, B-B, A-A
		/// </summary>
		RRGGBBAA,
		/// <summary>
		/// A-A, R-R, G-G, B-B
		/// </summary>
		AARRGGBB,
		/// <summary>
		/// B-B, G-G, R-R
		/// </summary>
		BBGGRR,
		/// <summary>
		/// B-B, G-G, R-R, A-A
		/// </summary>
		BBGGRRAA,
		/// <summary>
		/// A-A, B-B, G-G, R-R. This is the KML hex color format.
		/// </summary>
		AABBGGRR,
		/// <summary>
		/// Alias of AABBGGRR with the same underlying value, so a switch on the format treats Kml
		/// and AABBGGRR as one case.
		/// </summary>
		Kml = AABBGGRR,
		/// <summary>
		/// Names the callers use: "#RRGGBB" by default or as RGB hex, "#AARRGGBB" as ARGB hex.
		/// </summary>
		Default = RRGGBB,
		RGBHex = RRGGBB,
		ARGBHex = AARRGGBB,
	}

	/// <summary>
	/// Represents a immutable color used to theme the app.
	/// </summary>
	public class CVColor
	{
		public static readonly CVColor BlackColor = new CVColor (0, 0, 0);
		public static readonly CVColor WhiteColor = new CVColor (255, 255, 255);
		public static readonly CVColor GreyColor = new CVColor (230, 230, 230);
		public static readonly CVColor DarkGreyColor = new CVColor (87, 87, 81);
		public static readonly CVColor RedColor = new CVColor (255, 0, 0);
		public static readonly CVColor ClearColor = new CVColor (255, 255, 255, 0);
		public static readonly CVColor BlueColor = new CVColor (0, 0, 255);
		public static readonly CVColor GreenColor = new CVColor (0, 255, 0);

		/// <summary>
		/// The red component.
		/// </summary>
		public int Red { get; private set; }
		/// <summary>
		/// The green component.
		/// </summary>
		public int Green { get; private set; }
		/// <summary>
		/// The blue component.
		/// </summary>
		public int Blue { get; private set; }
		/// <summary>
		/// The alpha is opacity/transparency.
		/// </summary>
		public int Alpha { get; private set; }
		/// <summary>
		/// The pattern image. If the color has more complex hue instructions using an image.
		/// </summary>
		public CVImage PatternImage { get; private set; }

		/// <summary>
		/// Components are stored as given, with no clamping. Alpha defaults to 255, which is
		/// opaque.
		/// </summary>
		public CVColor (int red = 0, int green = 0, int blue = 0, int alpha = 255) : base ()
		{
			Red = red;
			Green = green;
			Blue = blue;
			Alpha = alpha;
		}

		/// <summary>
		/// Expects components in 0..1. Values are truncated, not rounded, so 0.5f gives 127 and 1f
		/// gives 255.
		/// </summary>
		public CVColor (float red, float green, float blue, float alpha): this ((int)(red * 255), (int)(green * 255), (int)(blue * 255), (int)(alpha * 255))
		{
		}

		/// <summary>
		/// A pattern colour keeps every component at 0, including Alpha.
		/// </summary>
		public CVColor (CVImage patternImage)
		{
			PatternImage = patternImage;
		}

		public CVColor ColorWithAlpha (int alpha)
		{
			// Clamps to 0..255 so the new colour always has a valid alpha. PatternImage is carried
			// over.
			if (alpha < 0) {
				alpha = 0;
			} else if (alpha > 255) {
				alpha = 255;
			}
			return new CVColor (Red, Green, Blue, alpha) { PatternImage = PatternImage };
		}

		public CVColor ColorWithAlpha (float alpha)
		{
			// Clamps to 0..1 before scaling, so 0.5f becomes 127 and 2f becomes 255.
			if (alpha < 0f) {
				alpha = 0f;
			} else if (alpha > 1f) {
				alpha = 1f;
			}
			return ColorWithAlpha ((int)(alpha * 255));
		}

		public CVColor Darken ()
		{
			// Each channel drops by 20 and stops at 0, so (10, 100, 255) becomes (0, 80, 235).
			// Alpha is kept, but the result has no PatternImage.
			var newRed = Math.Max (0, Red - 20);
			var newGreen = Math.Max (0, Green - 20);
			var newBlue = Math.Max (0, Blue - 20);
			return new CVColor (newRed, newGreen, newBlue, Alpha);
		}

		/// <summary>
		/// Must override to allow proper equalization.
		/// </summary>
		/// <param name="obj">Object.</param>
		public override bool Equals (object obj)
		{
			if (obj == null) {
				return false;
			}

			// Equality goes through the "R;G;B;A" text, so two colours that differ only in
			// PatternImage are equal.
			return obj.ToString () == ToString ();
		}

		public override int GetHashCode ()
		{
			// Hashes the same text Equals compares, which keeps the two consistent.
			return ToString ().GetHashCode ();
		}

		/// <summary>
		/// Converts this instance to a CSS3 RGBA color.
		/// </summary>
		/// <returns>A CSS3 RGBA color.</returns>
		public string ToCSSColor ()
		{
			return string.Format ("rgba({0},{1},{2},{3})", Red, Green, Blue, Alpha);
		}

		/// <summary>
		/// Hashed version of this instance.
		/// </summary>
		/// <returns>The colorizer's standard representation as a string.</returns>
		public override string ToString ()
		{
			// ColorFromString reads this format back, and equality depends on it. Changing it
			// breaks both.
			return string.Format ("{0};{1};{2};{3}", Red, Green, Blue, Alpha);
		}

		public static CVColor ColorFromString (String str)
		{
			// Expects four ';'-separated integers, for example "255;0;0;255".
			var components = str.Split (';');
			return new CVColor (int.Parse (components [0]), int.Parse (components [1]), int.Parse (components [2]), int.Parse (components [3]));
		}

		public static CVColor ColorFromHex (string hex, CVColorFormat format)
		{
			CVColor newColor = null;
			// Null or empty input returns null rather than throwing. When a '#' is present, only the
			// text after the first '#' is parsed.
			if (!string.IsNullOrEmpty (hex)) {
				hex = hex.IndexOf ('#') >= 0 ? hex.Split ('#') [1] : hex;
				// With HexNumber, int.Parse reads eight digits as two's complement, so "FF000000"
				// is negative. After widening to long, each mask still yields 0..255, and the top
				// byte gives 255.
				long value = int.Parse (hex, System.Globalization.NumberStyles.HexNumber);

				long r = 0;
				long g = 0;
				long b = 0;
				long a = 0;

				switch (format) {
				case CVColorFormat.RRGGBB:
					// In RRGGBB, "#FF8000" gives red 255, green 128, blue 0, with alpha fixed at
					// 255.
					r = (value & 0xff0000) >> 16;
					g = (value & 0xff00) >> 8;
					b = (value & 0xff);
					a = 255;
					break;
				case CVColorFormat.RRGGBBAA:
					r = (value & 0xff000000) >> 24;
					g = (value & 0xff0000) >> 16;
					b = (value & 0xff00) >> 8;
					a = (value & 0xff);
					break;
				case CVColorFormat.AARRGGBB:
					a = (value & 0xff000000) >> 24;
					r = (value & 0xff0000) >> 16;
					g = (value & 0xff00) >> 8;
					b = (value & 0xff);
					break;
				case CVColorFormat.BBGGRR:
					b = (value & 0xff0000) >> 16;
					g = (value & 0xff00) >> 8;
					r = (value & 0xff);
					a = 255;
					break;
				case CVColorFormat.BBGGRRAA:
					b = (value & 0xff000000) >> 24;
					g = (value & 0xff0000) >> 16;
					r = (value & 0xff00) >> 8;
					a = (value & 0xff);
					break;
				case CVColorFormat.AABBGGRR:
					a = (value & 0xff000000) >> 24;
					b = (value & 0xff0000) >> 16;
					g = (value & 0xff00) >> 8;
					r = (value & 0xff);
					break;
				}
				newColor = new CVColor (0, 0, 0) { Red = (int)r, Green = (int)g, Blue = (int)b, Alpha = (int)a };
			}
			return newColor;
		}
	}
}
