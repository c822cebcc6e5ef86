// Stand-in for Android.Widget.FrameLayout (Android host): children stacked on each other; keeps a foreground.
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public class FrameLayout : ViewGroup
	{
		public new class LayoutParams : ViewGroup.MarginLayoutParams
		{
			public LayoutParams (int width, int height) : base (width, height)
			{
			}

			public GravityFlags Gravity { get; set; }
		}

		public FrameLayout (Context context) : base (context)
		{
		}

		public FrameLayout (Context context, IAttributeSet attrs) : base (context, attrs)
		{
		}

		public Drawable Foreground { get; set; }

		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams ()
		{
			return new LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
		}

		public override ViewGroup.LayoutParams GenerateLayoutParams (IAttributeSet attrs)
		{
			int width, height;
			ReadSize (attrs, out width, out height);
			// Reads size and margins only; Android's FrameLayout also reads layout_gravity, which
			// stays unset here.
			var lp = new LayoutParams (width, height);
			ReadMargins (attrs, lp);
			return lp;
		}
	}
}
