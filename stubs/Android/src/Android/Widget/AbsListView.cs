// Stand-in for Android.Widget.AbsListView (Android host): the base of scrolling lists of adapter rows.
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public abstract class AbsListView : AdapterView
	{
		public new class LayoutParams : ViewGroup.LayoutParams
		{
			public LayoutParams (int width, int height) : base (width, height)
			{
			}
		}

		protected AbsListView (Context context) : base (context)
		{
		}

		protected AbsListView (Context context, IAttributeSet attrs) : base (context, attrs)
		{
		}

		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams ()
		{
			return new LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
		}
	}
}
