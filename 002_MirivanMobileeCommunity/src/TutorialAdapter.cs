/*
 * Supplies a ViewPager with one web fragment per HTML string and passes the contextual action
 * handler to each. The optional ConfigureItemContent hook can rewrite a page's HTML just before
 * its fragment is built. Pages are read live from the enumerable on each call.
 */
namespace Mirivan.Mobile.eCommunity
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Android.Runtime;
    using Android.Support.V4.App;
    using Mirivan.Mobile.Toolkit;
	using Android.Content;

	public class TutorialAdapter : FragmentStatePagerAdapter
	{

		#region Customize

		public class Customize
		{
			public static Func<string, string> ConfigureItemContent;
		}

		#endregion

		IEnumerable<string> _pages;
		IECommunityContextualActionHandler _handler;

		public TutorialAdapter (FragmentManager fm, IEnumerable<string> pages, IECommunityContextualActionHandler handler) : base (fm)
		{
			_pages = pages;
			_handler = handler;
		}

		public override Fragment GetItem (int position)
		{
			var content = _pages.ElementAt (position);

			// The hook runs whenever a fragment is created, so a page the pager rebuilds is
			// transformed again from its raw content.
			if (TutorialAdapter.Customize.ConfigureItemContent != null)
				content = TutorialAdapter.Customize.ConfigureItemContent (content);

			return WebFragment.NewInstance(content, null, null, false, _handler, true);
		}

		public override int Count { 
			get { 
				return _pages.Count ();
			}
		}
	}
}
