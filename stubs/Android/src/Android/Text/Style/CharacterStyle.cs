// Stand-in for Android.Text.Style.CharacterStyle, MetricAffectingSpan, TypefaceSpan, StyleSpan and ImageSpan
// (Android host): spans styling a range of text (font family, bold/italic, an image in place of the text).
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Text.Style
{
	public abstract class CharacterStyle : Java.Lang.Object
	{
		public abstract void UpdateDrawState (TextPaint tp);
	}

	public abstract class MetricAffectingSpan : CharacterStyle
	{
		public abstract void UpdateMeasureState (TextPaint p);
	}

	public class TypefaceSpan : MetricAffectingSpan
	{
		public TypefaceSpan (string family)
		{
			Family = family;
		}

		public string Family { get; private set; }

		public override void UpdateDrawState (TextPaint ds)
		{
		}

		public override void UpdateMeasureState (TextPaint paint)
		{
		}
	}

	public class StyleSpan : MetricAffectingSpan
	{
		public StyleSpan (TypefaceStyle style)
		{
			Style = style;
		}

		public TypefaceStyle Style { get; private set; }

		public override void UpdateDrawState (TextPaint ds)
		{
			ds.FakeBoldText = (Style & TypefaceStyle.Bold) != 0;
		}

		public override void UpdateMeasureState (TextPaint paint)
		{
			paint.FakeBoldText = (Style & TypefaceStyle.Bold) != 0;
		}
	}

	public class ImageSpan : Java.Lang.Object
	{
		public ImageSpan (Drawable d)
		{
			Drawable = d;
		}

		public Drawable Drawable { get; private set; }
	}
}
