// Stand-in for Android.Support.V4.View.PagerAdapter (Android Support library v4): the pages of a
// ViewPager; NotifyDataSetChanged makes the pagers showing it update their pages.
using System.Collections.Generic;
using Android.Views;
using Java.Lang;

namespace Android.Support.V4.View
{
	public abstract class PagerAdapter : Java.Lang.Object
	{
		public const int PositionUnchanged = -1;
		public const int PositionNone = -2;

		internal readonly List<ViewPager> Observers = new List<ViewPager> ();

		public abstract int Count { get; }

		public virtual Java.Lang.Object InstantiateItem (ViewGroup container, int position)
		{
			throw new System.NotSupportedException ("Required method InstantiateItem was not overridden");
		}

		public virtual void DestroyItem (ViewGroup container, int position, Java.Lang.Object @object)
		{
			throw new System.NotSupportedException ("Required method DestroyItem was not overridden");
		}

		public abstract bool IsViewFromObject (Android.Views.View view, Java.Lang.Object @object);

		public virtual int GetItemPosition (Java.Lang.Object @object)
		{
			return PositionUnchanged;
		}

		public virtual ICharSequence GetPageTitleFormatted (int position)
		{
			return null;
		}

		/// <summary>
		/// Internal here, so an adapter outside this assembly cannot override it or FinishUpdate,
		/// which the support library lets any adapter do.
		/// </summary>
		internal virtual void SetPrimaryItem (ViewGroup container, int position, Java.Lang.Object @object)
		{
		}

		internal virtual void FinishUpdate (ViewGroup container)
		{
		}

		public void NotifyDataSetChanged ()
		{
			foreach (var pager in Observers.ToArray ())
				pager.DataSetChanged ();
		}
	}
}
