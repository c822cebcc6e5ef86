// Stand-in for Android.Widget.LinearLayout (Android host): children in a row or a column (android:orientation);
// its children's layout params carry a weight (layout_weight) and a gravity.
using System;
using System.Globalization;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public class LinearLayout : ViewGroup
	{
		public new class LayoutParams : ViewGroup.MarginLayoutParams
		{
			public LayoutParams (int width, int height) : base (width, height)
			{
			}

			public LayoutParams (int width, int height, float weight) : base (width, height)
			{
				Weight = weight;
			}

			public float Weight { get; set; }
			public GravityFlags Gravity { get; set; }
		}

		public LinearLayout (Context context) : base (context)
		{
		}

		public LinearLayout (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			var attributes = attrs as XmlAttributeSet;
			if (attributes != null && attributes.Get ("orientation") == "vertical")
				Orientation = Orientation.Vertical;
		}

		/// <summary>
		/// defStyle is ignored here, while Android applies that style's attributes.
		/// </summary>
		public LinearLayout (Context context, IAttributeSet attrs, int defStyle) : this (context, attrs)
		{
		}

		protected LinearLayout (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public Orientation Orientation { get; set; }

		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams ()
		{
			return Orientation == Orientation.Horizontal
				? new LayoutParams (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
				: new LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
		}

		public override ViewGroup.LayoutParams GenerateLayoutParams (IAttributeSet attrs)
		{
			int width, height;
			ReadSize (attrs, out width, out height);
			var lp = new LayoutParams (width, height);
			ReadMargins (attrs, lp);
			var attributes = attrs as XmlAttributeSet;
			float weight;
			// Only layout_weight is read from XML here. Android also reads layout_gravity, so an
			// inflated child's Gravity keeps its default in this stub.
			if (attributes != null && float.TryParse (attributes.Get ("layout_weight"), NumberStyles.Float, CultureInfo.InvariantCulture, out weight))
				lp.Weight = weight;
			return lp;
		}
	}
}
