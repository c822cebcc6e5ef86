/*
 * A services list adapter in which each card shows a service title and an optional thumbnail,
 * colored from its view model. Both the title and the thumbnail stay live through ReactiveUI
 * subscriptions kept on the holder. When HasBackgroundImageAndIsModeList is true, cards are
 * transparent and flat; otherwise they take the service's background color. The row layout is
 * fixed when the adapter is built.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Com.Nostra13.Universalimageloader.Core;
using i18nNet;
using ReactiveUI;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public class ServicesAdapter : BaseServicesAdapter
	{
		/// <summary>
		/// The holder owns its two subscriptions so that the next bind can dispose them before it
		/// subscribes again.
		/// </summary>
		private class ViewHolder : RecyclerView.ViewHolder
		{
			public TextView TitleTextView;
			public ImageView ThumbnailImageView;
			public LinearLayout BackgroundLayout;
			public IDisposable ThumbnailSubscription;
			public IDisposable TitleSubscription;

			public ViewHolder (View itemView) : base (itemView)
			{
				TitleTextView = itemView.FindViewById <TextView>(Resource.Id.textview);
				ThumbnailImageView = itemView.FindViewById <ImageView>(Resource.Id.imageview);
				BackgroundLayout = itemView.FindViewById <LinearLayout> (Resource.Id.linearlayout);
			}

			/// <summary>
			/// Used by Xamarin.Android when it wraps an existing Java object; the view fields stay
			/// null on this path.
			/// </summary>
			public ViewHolder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}
		}

		private bool _useEvenOddCells;
		private IDesignViewModel _designVM;
		private int _layoutId = Resource.Layout.adapter_service_element;

		public ServicesAdapter (bool useEvenOddCells = true, int layoutId = -1) : base ()
		{
			_useEvenOddCells = useEvenOddCells;
			_designVM = DI.GetService <IDesignViewModel>();

			// A zero, a negative value or the default -1 keeps adapter_service_element.
			if (layoutId > 0) {
				_layoutId = layoutId;
			}
		}

		#region implemented abstract members of BaseServicesAdapter

		public override void OnCustomBindViewHolder (RecyclerView.ViewHolder holder, int position)
		{
			var itemVM = Services [position];
			var vh = holder as ViewHolder;

			vh.TitleTextView.SetTextColor (itemVM.TextColor.ToAndroidColor ());

			// This branch casts ItemView to CardView, so the layout's root must be a CardView in
			// this mode.
			if (HasBackgroundImageAndIsModeList) {
				vh.BackgroundLayout.SetBackgroundColor (Color.Transparent);
				((CardView)vh.ItemView).SetCardBackgroundColor ((int)Android.Graphics.Color.Transparent);
				((CardView)vh.ItemView).CardElevation = 0f;
			} else {
				vh.BackgroundLayout.SetBackgroundColor (itemVM.BackgroundColor.ToAndroidColor ());
			}

			// Hides the thumbnail while there is no image and shows it again when one arrives; the
			// subscription lasts until the holder is bound again.
			if (vh.ThumbnailSubscription != null) {
				vh.ThumbnailSubscription.Dispose ();
			}
			vh.ThumbnailSubscription = itemVM.ThumbnailVM.WhenAnyValue (vm => vm.Image).Subscribe (image => {
				if (image == null) {
					vh.ThumbnailImageView.Visibility = ViewStates.Gone;
				} else {
					ImageViewTool.SetImageCVImage (image, vh.ThumbnailImageView, null);
					vh.ThumbnailImageView.Visibility = ViewStates.Visible;
				}
			});

			var titleString = itemVM.Title.Translate ();
			if (vh.TitleSubscription != null) {
				vh.TitleSubscription.Dispose ();
			}
			// WhenAnyValue emits the current title first, so the text is set on bind and again on
			// every change until the holder is rebound.
			vh.TitleSubscription = itemVM.WhenAnyValue (vm => vm.Title).Subscribe (titletext => {
				vh.TitleTextView.Text = titletext;
			});
		}

		public override RecyclerView.ViewHolder OnCustomCreateViewHolder (ViewGroup parent, int viewType)
		{
			var v = Inflater.Inflate (_layoutId, null);
			return new ViewHolder (v);
		}

		#endregion


	}
}
