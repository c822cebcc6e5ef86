/*
 * Binds a StepViewModel to a step row: colors, title, a live distance text and a pin icon rendered
 * to a bitmap. Static Customize hooks, when set, adjust colors and text views and can hide the
 * icon for every StepViewHolder at once. Both subscriptions live in one CompositeDisposable. It is
 * disposed at the start of each configure and by TearDownBindings, so a holder only follows the
 * step it last bound.
 */
using System;
using System.Net.Http;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.Text;
using ReactiveUI;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Mirivan.Mobile.Toolkit;
using Android.Graphics;

namespace Mirivan.Mobile.eCommunity
{
	public class StepViewHolder : RecyclerView.ViewHolder
	{
		/// <summary>
		/// These hooks are static and shared by all holders. A hook that is null leaves the default
		/// behavior.
		/// </summary>
		public class Customize
		{
			public static Action<TextView> ConfigureTextView;
			public static Func<bool> ConfigureShouldDisplayImage;
			public static Func<Color, Color> ConfigureBackgroundColor;
			public static Func<Color, Color> ConfigureTextColor;
		}

		TextView _titleTextview;
		ImageView _iconImageview;
		TextView _distanceTextview;
		LinearLayout _linearlayout;

		CompositeDisposable _subscribers;

		public StepViewHolder(View itemView) : base(itemView)
		{
			_titleTextview = itemView.FindViewById<TextView>(Resource.Id.title_textview);
			_iconImageview = itemView.FindViewById<ImageView>(Resource.Id.icon_imageview);
			_distanceTextview = itemView.FindViewById<TextView>(Resource.Id.distance_textview);
			_linearlayout = itemView.FindViewById<LinearLayout>(Resource.Id.content_linearlayout);

			_titleTextview.Tag = null;
			_distanceTextview.Tag = null;
		}
		public void ConfigureWithViewModel(StepViewModel stepVM)
		{
			// Earlier subscriptions are disposed before new ones are made, so rebinding never
			// leaves a row listening to two steps.
			TearDownBindings();
			_subscribers = new CompositeDisposable();

			var textColor = stepVM.TextColor.ToAndroidColor();
			var backColor = stepVM.BackgroundColor.ToAndroidColor();

			if (Customize.ConfigureTextColor != null)
			{
				textColor = Customize.ConfigureTextColor(textColor);
			}
			if (Customize.ConfigureBackgroundColor != null)
			{
				backColor = Customize.ConfigureBackgroundColor(backColor);
			}
			_linearlayout.SetBackgroundColor(backColor);
			_titleTextview.SetTextColor(textColor);
			_distanceTextview.SetTextColor(textColor);

			_titleTextview.Text = stepVM.Title;

			// The current distance arrives at subscribe time and again on each change, and is
			// written on the UI thread.
			var subDistance = 
				stepVM.WhenAnyValue(vm => vm.FormattedDistanceFromUser)
					.Subscribe(distance => CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
						_distanceTextview.Text = distance;
					}));
			_subscribers.Add(subDistance);

			var pinImageSubscription =
                stepVM.WhenAnyValue(vm => vm.PinImage)
                    .Subscribe(icon =>
                    {
                        // The pin image is combined with the step's number and colors, then
                        // rasterized at the drawable's intrinsic size for the ImageView.
                        var drawable = new StepPinDrawable(icon, stepVM.PinNumber, stepVM.PinCircleColor, stepVM.PinNumberColor);
                        var bitmap = drawable.ToBitmap(drawable.IntrinsicWidth, drawable.IntrinsicHeight);
                        _iconImageview.SetImageBitmap(bitmap);
                    });
			_subscribers.Add(pinImageSubscription);

			CustomizeView();
		}

		void CustomizeView(){
			if (Customize.ConfigureTextView != null){
				Customize.ConfigureTextView(_titleTextview);
				Customize.ConfigureTextView(_distanceTextview);
			}
			// The icon is hidden only when the hook exists and returns false.
			if(Customize.ConfigureShouldDisplayImage != null && !Customize.ConfigureShouldDisplayImage()){
				_iconImageview.Visibility = ViewStates.Gone;
			}
		}

		public void TearDownBindings()
		{
			if (_subscribers != null)
			{
				_subscribers.Dispose();
				_subscribers = null;
			}
		}
	}
}
