// Stand-in for Android.Graphics.Canvas (Android host): draws into a bitmap's pixels: colour fills, rectangles and
// circles (filled or stroked, no anti-aliasing). Text has no glyphs on the device: it is kept in Texts.
using System;
using System.Collections.Generic;

namespace Android.Graphics
{
	public class Canvas : Java.Lang.Object
	{
		readonly Bitmap _bitmap;

		public Canvas (Bitmap bitmap)
		{
			_bitmap = bitmap;
			Texts = new List<string> ();
		}

		public int Width {
			get { return _bitmap.Width; }
		}

		public int Height {
			get { return _bitmap.Height; }
		}

		// The texts drawn, in order.
		public List<string> Texts { get; private set; }

		internal void Plot (int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= Width || y >= Height)
				return;
			var pixels = _bitmap.Pixels;
			var i = y * Width + x;
			var a = color.A;
			if (a == 255) {
				pixels [i] = color;
				return;
			}
			var dst = new Color (pixels [i]);
			Func<int, int, int> blend = (s, d) => (s * a + d * (255 - a)) / 255;
			pixels [i] = new Color (blend (color.R, dst.R), blend (color.G, dst.G), blend (color.B, dst.B), a + dst.A * (255 - a) / 255);
		}

		public void DrawColor (Color color)
		{
			DrawRect (0, 0, Width, Height, new Paint { Color = color });
		}

		public void DrawRect (float left, float top, float right, float bottom, Paint paint)
		{
			// The stroke here lies wholly inside the rectangle's edges, while Android centres a
			// stroke on them, half inside and half out.
			var stroke = paint.GetStyle () == Paint.Style.Stroke ? Math.Max (1, paint.StrokeWidth) : 0;
			for (var y = (int)top; y < (int)bottom; y++)
				for (var x = (int)left; x < (int)right; x++)
					if (stroke == 0 || x < left + stroke || x >= right - stroke || y < top + stroke || y >= bottom - stroke)
						Plot (x, y, paint.Color);
		}

		public void DrawCircle (float cx, float cy, float radius, Paint paint)
		{
			var stroke = paint.GetStyle () == Paint.Style.Stroke ? Math.Max (1, paint.StrokeWidth) : 0;
			for (var y = (int)(cy - radius); y <= (int)(cy + radius); y++) {
				for (var x = (int)(cx - radius); x <= (int)(cx + radius); x++) {
					var d = Math.Sqrt ((x - cx) * (x - cx) + (y - cy) * (y - cy));
					// The ring likewise stays inside the radius instead of straddling it.
					if (d <= radius && (stroke == 0 || d > radius - stroke))
						Plot (x, y, paint.Color);
				}
			}
		}

		public void DrawText (string text, float x, float y, Paint paint)
		{
			Texts.Add (text);
		}
	}
}
