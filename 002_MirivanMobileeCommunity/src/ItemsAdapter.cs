/*
 * An items adapter that picks one of three cell kinds from CellStyle. Timeline uses
 * ItemBigViewHolder, Galery uses ItemGalleryViewHolder, and any other style uses ItemViewHolder
 * with layout params shared across cells. Creation and binding branch on the same CellStyle and
 * cast to the matching holder type, so the style must stay fixed while holders exist. Static hooks
 * in Customize let other code adjust the standard cells and their sizes.
 */
using System;
using Android.Support.V7.Widget;
using Com.Nostra13.Universalimageloader.Core;
using System.Linq;
using Android.Content;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using Android.Util;
using i18nNet;
using Mirivan.Mobile.Toolkit;
using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
	public class ItemsAdapter : BaseItemsAdapter
	{
		/// <summary>
		/// All members are static, so a hook set here applies to every ItemsAdapter; null hooks are
		/// skipped.
		/// </summary>
		public class Customize
		{
			public static Action<ItemsAdapter, ItemViewHolder, ProximityElement <ItemViewModel>> CustomizeViewHolder;
			public static Action<LinearLayout.LayoutParams, LinearLayout.LayoutParams, RelativeLayout.LayoutParams> CustomizeLayoutParameters;
			public static Func<DisplayImageOptions> CustomizeThumbnailImageOptions;
			public static Action<ItemViewHolder> CustomizeViewHolderCreation;
			public static bool SetThumbnailImageViewSize = true;
			/// <summary>
			/// Thumbnail width as a multiple of the cell height; 1.0 gives a square thumbnail.
			/// </summary>
			public static double ThumbnailRatio = 1.0;
		}

		public Service.CellStyle CellStyle {
			get;
			set;
		}

		private AbsListView.LayoutParams _viewLayoutParams;
		private RelativeLayout.LayoutParams _imageviewLayoutParams;
		private LinearLayout.LayoutParams _textsContainerLayoutParams;
		private LinearLayout.LayoutParams _imagesContainerLayoutParams;
		private DisplayImageOptions _opts;

		public ItemsAdapter () : base() {

			// One option set, shared by standard and gallery cells: a placeholder for empty or
			// failed URIs, disk and memory caching, and RGB565 bitmaps at two bytes per pixel.
			_opts = new DisplayImageOptions.Builder ()
			.ShowImageForEmptyUri (AResource.Drawable.Placeholder)
				.ShowImageOnFail (AResource.Drawable.Placeholder)
				.CacheOnDisc (true).CacheInMemory (true)
			.ConsiderExifParams (true)
			.BitmapConfig (Android.Graphics.Bitmap.Config.Rgb565)
			.Build ();
		}

		#region implemented abstract members of BaseItemsAdapter

		public override void OnCustomBindViewHolder (Android.Support.V7.Widget.RecyclerView.ViewHolder holder, int position)
		{
			var pelt = Items.ElementAt (position);
			var itemVM = pelt.Element;

			if (CellStyle == Service.CellStyle.Timeline) {
				var vh = holder as ItemBigViewHolder;
				vh.Configure (pelt);
			} else if (CellStyle == Service.CellStyle.Galery) {
				var vh = holder as ItemGalleryViewHolder;
				vh.Configure (pelt, _opts);
			} else {
				var vh = holder as ItemViewHolder;
				vh.Configure (pelt, _opts);

				// Runs after the default Configure, so the hook can override anything it set.
				if (Customize.CustomizeViewHolder != null) {
					Customize.CustomizeViewHolder (this, vh, pelt);
				}
			}
		}

		public override RecyclerView.ViewHolder OnCustomCreateViewHolder (ViewGroup parent, int viewType)
		{
			RecyclerView.ViewHolder vh = null;

			if (CellStyle == Service.CellStyle.Timeline) {
				vh = new ItemBigViewHolder (Inflater.Inflate (Resource.Layout.adapter_item_big_element, null));
			} else if (CellStyle == Service.CellStyle.Galery) {
				vh = new ItemGalleryViewHolder (Inflater.Inflate (Resource.Layout.adapter_item_gallery, null), Context as Android.App.Activity);
			} else {
				CreateParamsIfNeeded ();

				vh = new ItemViewHolder (Inflater.Inflate (Resource.Layout.adapter_item_element, null), 
					_imageviewLayoutParams, _textsContainerLayoutParams, _imagesContainerLayoutParams, _viewLayoutParams);

				if (Customize.CustomizeViewHolderCreation != null) {
					Customize.CustomizeViewHolderCreation (vh as ItemViewHolder);
				}
			}

			return vh;
		}

		/// <summary>
		/// Builds the layout params once per adapter, and every standard holder shares them;
		/// changing CellHeight afterwards does not resize them.
		/// </summary>
		private void CreateParamsIfNeeded() {
			// Initialize params stuff for non big sized adapters
			if (_viewLayoutParams == null) {
				// Zero means unset and falls back to 80 dp.
				if (CellHeight == 0) {
					CellHeight = 80;
				}
				// For example, 80 dp at density 2.0 is 160 px; on a pad that becomes 208 px, and a
				// ratio of 1.0 gives a 208 x 208 thumbnail.
				var height = (int)TypedValue.ApplyDimension (ComplexUnitType.Dip, CellHeight, Context.Resources.DisplayMetrics);

				if(Device.IsPad()) {
					height = (int)(height * 1.3f);
				}

				// -1 is MATCH_PARENT, so rows and text containers fill the width.
				_viewLayoutParams = new AbsListView.LayoutParams (-1, height);
				_textsContainerLayoutParams = new LinearLayout.LayoutParams (-1, height);
				_imagesContainerLayoutParams = new LinearLayout.LayoutParams ((int)(height * Customize.ThumbnailRatio), -1);
				_imageviewLayoutParams = new RelativeLayout.LayoutParams ((int)(height * Customize.ThumbnailRatio), height);

				if (Customize.CustomizeLayoutParameters != null) {
					Customize.CustomizeLayoutParameters (_textsContainerLayoutParams, _imagesContainerLayoutParams, _imageviewLayoutParams);
				}
			}
		}

		#endregion
	}
}
