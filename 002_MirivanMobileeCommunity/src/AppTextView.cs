/*
 * Text view that, in each of its three constructors, replaces the inflated typeface with one of
 * four app fonts chosen from its bold and italic flags. It then passes itself to an optional
 * shared styling hook.
 */
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Mirivan.Mobile.eCommunity
{
	public class AppTextView : TextView
	{
		/// <summary>
		/// Static hook run at the end of every construction. Setting it affects only text views
		/// created afterwards.
		/// </summary>
		public static System.Action<AppTextView> CustomizeTextView;

		public AppTextView(Context context) : base(context)
		{
			Initialize();
		}

		public AppTextView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		public AppTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		private void Initialize()
		{
			Android.Graphics.Typeface typeface = null;
			Android.Graphics.TypefaceStyle style = Android.Graphics.TypefaceStyle.Normal;
			// Bold-italic is tested first because such a typeface would also pass the single-flag
			// tests below.
			if (Typeface != null && Typeface.IsBold && Typeface.IsItalic)
			{
				typeface = AResource.Fonts.DefaultFontItalicBold;
				style = Android.Graphics.TypefaceStyle.BoldItalic;
			}
			else if (Typeface != null && Typeface.IsItalic)
			{
				typeface = AResource.Fonts.DefaultFontItalic;
				style = Android.Graphics.TypefaceStyle.Italic;
			}
			else if (Typeface != null && Typeface.IsBold)
			{
				typeface = AResource.Fonts.DefaultFontBold;
				style = Android.Graphics.TypefaceStyle.Bold;
			}
			else
			{
				typeface = AResource.Fonts.DefaultFont;
				style = Android.Graphics.TypefaceStyle.Normal;
			}
			if (typeface != null)
			{
				SetTypeface(typeface, style);
			}
			if (CustomizeTextView != null)
				CustomizeTextView(this);
		}
	}
}
