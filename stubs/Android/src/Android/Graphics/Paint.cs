// Stand-in for Android.Graphics.Paint (Android host): how shapes and text are drawn: colour, style, stroke
// width, text size, typeface. Text is measured at 0.55 em per character, 0.8 em above the baseline and 0.2 below
// (the device has no fonts).
namespace Android.Graphics
{
	public class Paint : Java.Lang.Object
	{
		public sealed class Style : Java.Lang.Object
		{
			public static readonly Style Fill = new Style ();
			public static readonly Style Stroke = new Style ();
			public static readonly Style FillAndStroke = new Style ();

			Style ()
			{
			}
		}

		Style _style = Style.Fill;

		public Paint ()
		{
			Color = Color.Black;
			TextSize = 12;
		}

		public Color Color { get; set; }
		public bool AntiAlias { get; set; }
		public float StrokeWidth { get; set; }
		public float TextSize { get; set; }
		public bool FakeBoldText { get; set; }
		public Typeface Typeface { get; private set; }

		public Style GetStyle ()
		{
			return _style;
		}

		public void SetStyle (Style style)
		{
			_style = style;
		}

		public Typeface SetTypeface (Typeface typeface)
		{
			Typeface = typeface;
			return typeface;
		}

		// The font's extent above (negative) and below the baseline: 0.8 and 0.2 em.
		public float Ascent ()
		{
			return -0.8f * TextSize;
		}

		public float Descent ()
		{
			return 0.2f * TextSize;
		}

		public float MeasureText (string text)
		{
			return text.Length * TextSize * 0.55f;
		}

		public void GetTextBounds (string text, int start, int end, Rect bounds)
		{
			bounds.Set (0, (int)-TextSize, (int)MeasureText (text.Substring (start, end - start)), 0);
		}
	}
}
