// Stand-in for Android.Widget.RelativeLayout (Android host): children placed relative to it and to each other;
// its children's layout params keep their rules.
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public class RelativeLayout : ViewGroup
	{
		public const int True = -1;

		public new class LayoutParams : ViewGroup.MarginLayoutParams
		{
			readonly Dictionary<LayoutRules, int> _rules = new Dictionary<LayoutRules, int> ();

			public LayoutParams (int width, int height) : base (width, height)
			{
			}

			public IDictionary<LayoutRules, int> Rules {
				get { return _rules; }
			}

			public void AddRule (LayoutRules verb)
			{
				_rules [verb] = True;
			}

			public void AddRule (LayoutRules verb, int anchor)
			{
				_rules [verb] = anchor;
			}
		}

		public RelativeLayout (Context context) : base (context)
		{
		}

		public RelativeLayout (Context context, IAttributeSet attrs) : base (context, attrs)
		{
		}

		public RelativeLayout (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle)
		{
		}

		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams ()
		{
			return new LayoutParams (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
		}

		public override ViewGroup.LayoutParams GenerateLayoutParams (IAttributeSet attrs)
		{
			int width, height;
			ReadSize (attrs, out width, out height);
			var lp = new LayoutParams (width, height);
			// Unlike Android, no layout_ rule attributes (layout_below, layout_alignParentTop and
			// the like) are read from XML, so inflated children start with no rules.
			ReadMargins (attrs, lp);
			return lp;
		}
	}
}
