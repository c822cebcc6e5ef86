/*
 * A gallery cell holder that sizes its thumbnail as a square a third of the display wide. On each
 * bind it shows the item's thumbnail URL if there is one, else its placeholder image, else a
 * built-in placeholder drawable.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Mirivan.Mobile.Toolkit;
using Android.App;
using Com.Nostra13.Universalimageloader.Core;
using Android.Graphics.Drawables;

namespace Mirivan.Mobile.eCommunity
{
	public class ItemGalleryViewHolder : RecyclerView.ViewHolder
	{
		private ImageView _thumbnailImageView;

		public ItemGalleryViewHolder (View itemView, Activity activity) : base (itemView)
		{
			_thumbnailImageView = itemView.FindViewById <ImageView> (Resource.Id.imageview);
			((FrameLayout)itemView).Foreground = itemView.Context.Resources.GetDrawable (Resource.Drawable.list_selector);

			// Integer division: a 1080 px wide display gives 360 x 360 px thumbnails, three to a
			// row.
			var width = activity.WindowManager.DefaultDisplay.Width / 3;
			_thumbnailImageView.LayoutParameters = new RelativeLayout.LayoutParams (width, width);
		}

		public void Configure (ProximityElement<ItemViewModel> vm, DisplayImageOptions opts)
		{
			var item = vm.Element;

			// Cleared first so a recycled holder does not show the previous item's picture while
			// the new one loads.
			_thumbnailImageView.SetImageDrawable (null);

			if(!string.IsNullOrEmpty(item.ThumbnailUrl)) {					
				ImageViewTool.SetImageWithUrl (item.ThumbnailUrl, _thumbnailImageView, opts);
			} else if(item.PlaceholderImage != null) {
				ImageViewTool.SetImageCVImage (item.PlaceholderImage, _thumbnailImageView, opts);
			} else {
				_thumbnailImageView.SetImageResource (AResource.Drawable.Placeholder);
			}
		}
	}
}
