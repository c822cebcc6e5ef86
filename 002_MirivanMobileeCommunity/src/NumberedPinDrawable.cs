/*
 * Drawable that draws a number centred in a filled circle with an outline, sized to whatever
 * canvas it draws on. ToBitmap converts a dip size to pixels, creates a bitmap of that size and
 * draws into it; the map markers get their icons this way.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Content.Res;
using Android.Util;

namespace Mirivan.Mobile.eCommunity
{
	public class NumberedPinDrawable : Drawable
	{
		Paint _paint;
		Color _fillColor;
		Color _strokeColor;
		Color _textColor;
		int _number;
		Rect _bounds;
		Resources _r;
		public NumberedPinDrawable (int number, Color fillColor, Color strokeColor, Color textColor, Resources r)
		{
			_number = number;
			_fillColor = fillColor;
			_strokeColor = strokeColor;
			_textColor = textColor;
			_r = r;

			_paint = new Paint ();
			// A stroke of 1 dip and text of 17 dip, both converted to pixels for the screen
			// density.
			_paint.StrokeWidth = TypedValue.ApplyDimension (ComplexUnitType.Dip, 1, _r.DisplayMetrics);
			_paint.TextSize = TypedValue.ApplyDimension (ComplexUnitType.Dip, 17, _r.DisplayMetrics);
			_paint.AntiAlias = true;
		}

		public override void Draw (Canvas canvas)
		{
			// Bounds are reset to the full canvas on every draw, which replaces any bounds a
			// caller set.
			SetBounds (0, 0, canvas.Width, canvas.Height);
			var centerX = canvas.Width / 2;
			var centerY = canvas.Height / 2;
			// The radius is reduced by the stroke width so the outline stays inside the canvas;
			// for example, a 78 px canvas with a 3 px stroke gives radius 39 - 3 = 36.
			var circleRadius = Math.Min (centerX, centerY) - _paint.StrokeWidth;

			// One paint is used for the fill, the outline and the text, with its style and colour
			// switched before each.
			_paint.SetStyle (Paint.Style.Fill);
			_paint.Color = _fillColor;
			canvas.DrawCircle (centerX, centerY, circleRadius, _paint);

			_paint.SetStyle (Paint.Style.Stroke);
			_paint.Color = _strokeColor;
			canvas.DrawCircle (centerX, centerY, circleRadius, _paint);

			_paint.SetStyle (Paint.Style.Fill);
			_paint.Color = _textColor;

			_bounds = new Rect ();
			_paint.GetTextBounds (_number.ToString(), 0, _number.ToString ().Length, _bounds);

			var textWidth = _paint.MeasureText (_number.ToString ());

			// The text is centred horizontally by its measured advance width. The baseline sits
			// half the glyph-bounds height below the centre, so the digits' ink is centred
			// vertically.
			var textLeft = centerX - textWidth / 2f;
			var textBottom = centerY + _bounds.Height () / 2f;
			canvas.DrawText (_number.ToString(), textLeft, textBottom, _paint);
		}

		public override int Opacity {
			get {
				return 255;
			}
		}

		public override void SetAlpha (int alpha)
		{
		}

		public override void SetColorFilter (ColorFilter cf)
		{
		}

		public Bitmap ToBitmap(int width,int height){
			// Width and height are in dip; for example, 26 dip on a 2x screen gives a 52x52 px
			// bitmap.
			var w = (int) TypedValue.ApplyDimension (ComplexUnitType.Dip, width, _r.DisplayMetrics);

			var h = (int) TypedValue.ApplyDimension (ComplexUnitType.Dip, height, _r.DisplayMetrics);
			var bm = Bitmap.CreateBitmap (w, h, Bitmap.Config.Argb8888);
			var canvas = new Canvas (bm);
			this.Draw (canvas);

			return bm;
		}
	}
}
