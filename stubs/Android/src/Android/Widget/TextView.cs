// Stand-in for Android.Widget.TextView (Android host): a view showing text; keeps its text (plain or styled),
// hint, colour, size, typeface, gravity, lines and input type. Changing the text raises TextChanged.
// Inflated, it takes android:text and android:hint.
using System;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public class TextView : View
	{
		Java.Lang.ICharSequence _text = new Java.Lang.String ("");
		float _textSize;

		public TextView (Context context) : base (context)
		{
			_textSize = 14 * context.Resources.DisplayMetrics.Density;
			CurrentTextColor = Color.Black;
		}

		public TextView (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			_textSize = 14 * context.Resources.DisplayMetrics.Density;
			CurrentTextColor = Color.Black;
			var attributes = attrs as XmlAttributeSet;
			if (attributes == null)
				return;
			if (attributes.Get ("text") != null)
				_text = new Java.Lang.String (attributes.GetText ("text"));
			Hint = attributes.GetText ("hint");
		}

		public TextView (Context context, IAttributeSet attrs, int defStyle) : this (context, attrs)
		{
		}

		public event EventHandler<TextChangedEventArgs> TextChanged;

		public Java.Lang.ICharSequence TextFormatted {
			get { return _text; }
			set {
				var before = _text;
				_text = value ?? new Java.Lang.String ("");
				var handler = TextChanged;
				if (handler != null)
					handler (this, new TextChangedEventArgs (_text, 0, before.Length (), _text.Length ()));
			}
		}

		public string Text {
			get { return _text.ToString (); }
			set { TextFormatted = new Java.Lang.String (value); }
		}

		public Java.Lang.ICharSequence HintFormatted { get; set; }

		public string Hint {
			get { return HintFormatted == null ? null : HintFormatted.ToString (); }
			set { HintFormatted = value == null ? null : new Java.Lang.String (value); }
		}

		public int CurrentTextColor { get; private set; }

		public virtual void SetTextColor (Color color)
		{
			CurrentTextColor = color;
		}

		// The size in pixels; set in scaled pixels (sp), as on Android.
		public float TextSize {
			get { return _textSize; }
			// Multiplies by Density alone, so the user's font scale, which Android's sp unit
			// includes, is ignored.
			set { _textSize = value * Context.Resources.DisplayMetrics.Density; }
		}

		public void SetTextSize (ComplexUnitType unit, float size)
		{
			_textSize = TypedValue.ApplyDimension (unit, size, Context.Resources.DisplayMetrics);
		}

		public int TextAppearance { get; private set; }

		public void SetTextAppearance (Context context, int resId)
		{
			// Only the resource id is kept. Android applies that style's colour, size and typeface
			// to the view.
			TextAppearance = resId;
		}

		public Typeface Typeface { get; set; }

		public void SetTypeface (Typeface tf, TypefaceStyle style)
		{
			// The style argument is ignored. Android picks a bold or italic variant from it.
			Typeface = tf;
		}

		public GravityFlags Gravity { get; set; }

		public int Lines { get; private set; }
		public int MaxLines { get; private set; }

		public void SetLines (int lines)
		{
			Lines = lines;
		}

		public void SetMaxLines (int maxlines)
		{
			MaxLines = maxlines;
		}

		public InputTypes InputType { get; set; }

		public void SetRawInputType (InputTypes type)
		{
			InputType = type;
		}
	}
}
