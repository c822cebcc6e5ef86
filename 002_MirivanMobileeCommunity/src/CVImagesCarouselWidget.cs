/*
 * Shows a set of CVImage items as swipeable pager pages, with a PagerIndicator that follows the
 * current page. Initialize runs from every constructor. It inflates the layout and binds the
 * indicator and the pager to an adapter that starts empty. SetCVImages later replaces the
 * adapter's images, and SetSelectionCommand passes a command to the adapter.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using Mirivan.Mobile.Toolkit;
using Mirivan.Mobile.eCommunity.Legacy;

namespace Mirivan.Mobile.eCommunity
{
	public class CVImagesCarouselWidget : RelativeLayout
	{
		private PagerIndicator _indicator;
		private Android.Support.V4.View.ViewPager _pager;
		private CVImagesAdapter _adapter;

		public CVImagesCarouselWidget (Context context) : base (context) {
			Initialize ();
		}

		public CVImagesCarouselWidget (Context context, IAttributeSet attrs) : base (context, attrs) {
			Initialize ();
		}

		public CVImagesCarouselWidget (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle) {
			Initialize ();
		}

		private void Initialize () {
			Inflate (Context, Resource.Layout.widget_cvimages_carousel, this);

			_indicator = this.FindViewById<PagerIndicator> (Resource.Id.pager_indicator);
			_pager = this.FindViewById<Android.Support.V4.View.ViewPager> (Resource.Id.pager);
			_adapter = new CVImagesAdapter (Context, Enumerable.Empty<CVImage>(), null);
			_indicator.AttachViewPager (_pager);
			// Starts at one page even though the adapter has no images yet; SetCVImages later sets
			// the real count.
			_indicator.PageCount = 1;
			_pager.Adapter = _adapter;
			// Keeps up to five pages on each side of the visible one alive, so nearby images are
			// not rebuilt on each swipe.
			_pager.OffscreenPageLimit = 5;
		}

		public void SetSelectionCommand(ICommand command) {
			_adapter.SelectionAtIndexCommand = command;
		}

		public void SetCVImages (IEnumerable<CVImage> images) {
			// The indicator count is taken from the same sequence the adapter holds next, before
			// the adapter is told to refresh.
			_indicator.PageCount = images.Count();
			_adapter.Images = images;
			_adapter.NotifyDataSetChanged();
		}

		public void SetIndicatorColors (CVColor foregroundColor, CVColor backgroundColor) {
			_indicator.SetColors (foregroundColor, backgroundColor);
		}
	}
}
