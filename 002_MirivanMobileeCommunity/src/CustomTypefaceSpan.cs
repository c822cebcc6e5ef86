/*
 * Span that measures and draws text with a given typeface and, if supplied, a color. Both update
 * calls apply the same change, so the measured width matches the drawn text.
 */
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Mirivan.Mobile.Toolkit;
using System.Runtime;

namespace Mirivan.Mobile.eCommunity
{
	public class CustomTypefaceSpan : TypefaceSpan
	{
		private Typeface _typeface;
		private CVColor _color;

		public CustomTypefaceSpan(string family, Typeface typeface, CVColor color) : base(family)
		{
			_typeface = typeface;
			_color = color;
		}

		public override void UpdateDrawState(TextPaint paint)
		{
			ApplyCustomTypeFace(paint);
		}

		public override void UpdateMeasureState(TextPaint paint)
		{
			ApplyCustomTypeFace(paint);
		}


		private void ApplyCustomTypeFace(Paint paint)
		{
			// A null typeface or color leaves that paint attribute unchanged.
			if (_typeface != null)
				paint.SetTypeface(_typeface);

			if (_color != null)
				paint.Color = _color.ToAndroidColor();
		}
	}
}
