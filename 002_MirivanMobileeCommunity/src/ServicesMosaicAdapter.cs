/*
 * A mosaic home-screen adapter whose cells are sized as a grid from the design settings, with
 * thumbnails bound reactively from each service's ThumbnailVM. Before an image is shown, any file
 * for its cache path in the app cache directory is deleted, and the load itself runs with caching
 * off.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Com.Nostra13.Universalimageloader.Core;
using i18nNet;
using ReactiveUI;
using Mirivan.Mobile.Toolkit;
using System.IO;

namespace Mirivan.Mobile.eCommunity
{
	public class ServicesMosaicAdapter : BaseServicesAdapter
	{
		private class ViewHolder : RecyclerView.ViewHolder
		{
			public ImageView ThumbnailImageView;
			public IDisposable ThumbnailSubscription;

			public ViewHolder (View itemView) : base (itemView)
			{
				ThumbnailImageView = itemView.FindViewById <ImageView>(Resource.Id.imageview);
			}
		}

		private IDesignViewModel _designVM;
		private int _viewHeight = -1;

		public ServicesMosaicAdapter () : base()
		{
			_designVM = DI.GetService <IDesignViewModel>();
		}

		#region implemented abstract members of BaseServicesAdapter

		public override RecyclerView.ViewHolder OnCustomCreateViewHolder (ViewGroup parent, int viewType)
		{
			var displayWidth = Context.WindowManager.DefaultDisplay.Width;

			// A ratio of zero or less falls back to 100, which makes the cells square.
			var ratio = _designVM.HomeMosaicRatio > 0 ? _designVM.HomeMosaicRatio : 100;
			// For example, a 1080 px display with 3 columns and ratio 100 gives cells of 360 x 360
			// px.
			_viewHeight = (int)(displayWidth / _designVM.HomeNumberOfColumns * (ratio/100));
			var view = Inflater.Inflate (Resource.Layout.adapter_service_mosaic_element, null);
			var vh = new ViewHolder (view);

			var elementWidth = displayWidth / _designVM.HomeNumberOfColumns;
			view.LayoutParameters = new AbsListView.LayoutParams(elementWidth, _viewHeight);
			return vh;
		}

		public override void OnCustomBindViewHolder (RecyclerView.ViewHolder holder, int position)
		{
			var itemVM = Services [position];
			var vh = holder as ViewHolder;

			// Built on each bind with disk and memory caching off, so a thumbnail is not served
			// from the loader's cache.
			var opts = new DisplayImageOptions.Builder ()
				.ShowImageForEmptyUri (AResource.Drawable.Placeholder)
				.CacheOnDisc (false)
				.CacheInMemory (false)
				.ConsiderExifParams (true)
				.BitmapConfig (Bitmap.Config.Rgb565)
				.Build ();

			var generator = new FileNameGenerator ();

			// Each bind disposes the holder's previous subscription, so a recycled holder is only
			// written to by its current item.
			if (vh.ThumbnailSubscription != null) {
				vh.ThumbnailSubscription.Dispose ();
			}
			vh.ThumbnailSubscription = itemVM.ThumbnailVM.WhenAnyValue (vm => vm.Image).Subscribe (image => {
					// A null image clears the cell instead of leaving the previous item's
					// thumbnail.
					if (image == null) {
						vh.ThumbnailImageView.SetImageDrawable (null);
						return;
					}
					var path = image.CachePath;
					if (path != null) {
					if (!path.StartsWith ("file://")) {
						path = "file://" + path;
					}
					// The file name from FileNameGenerator is joined to the app cache directory,
					// and any file at that location is removed before the image is set.
					path = Path.Combine(MobileDirectory.AppCacheDirectory, generator.Generate (path));
					if(File.Exists(path)) {
						File.Delete(path);
					}
				}

				ImageViewTool.SetImageCVImage (image, vh.ThumbnailImageView, opts);
			});
		}

		#endregion
	}
}
