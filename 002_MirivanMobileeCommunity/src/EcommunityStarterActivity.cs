/*
 * Shows a loading screen that loads app resources through AppResourcesViewModel, with progress,
 * status text and a retry button bound to it. The view model is created before base.OnCreate so it
 * exists on every path. After an early return for a base redirect, the layout is filled, push
 * registration starts if enabled, and loading begins.
 */
namespace Mirivan.Mobile.eCommunity
{
	using System.Reactive.Linq;

	using Android.OS;
	using Android.App;
	using Android.Widget;
	using Android.Views;
	using ReactiveUI;
	using Android.Graphics;
	using System.Reactive.Disposables;
	using Mirivan.Mobile.Toolkit;
	using System;
	using Com.Nostra13.Universalimageloader.Core;
	using Android.Net;
	using Android.Provider;
	using Android.Content.PM;

	[Activity (Label = "eCTraining", Theme = "@style/AppTheme.Loading")]
	public class EcommunityStarterActivity : BaseActivity
	{
		public static class Customize
		{
			/// <summary>
			/// Scale mode for the splash image; the host app can change it before this activity
			/// starts.
			/// </summary>
			public static ImageView.ScaleType ScaleType = ImageView.ScaleType.CenterInside;
		}

		public AppResourcesViewModel ViewModel { get; set; }

		protected override void OnCreate (Bundle bundle)
		{
			ViewModel = new AppResourcesViewModel ();

			base.OnCreate (bundle);

			if (ShouldReturnAfterBaseCreate ())
				return;

			SetContentView (Resource.Layout.activity_splashscreen);
			
			var imageView = FindViewById<ImageView> (Resource.Id.imageview);
			var statusTextView = FindViewById<TextView> (Resource.Id.status_textview);
			var progressBar = FindViewById<ProgressBar> (Resource.Id.progress_bar);
			var retryButton = FindViewById<Button>(Resource.Id.retry_button);

			imageView.SetBackgroundColor (AResource.Color.SplaschscreenBackground.ToAndroidColor ());

			// A value of -1 means no splash drawable is configured, leaving only the background
			// colour.
			if (AResource.Drawable.Splashscreen != -1) {
				imageView.SetImageResource (AResource.Drawable.Splashscreen);
			}

			imageView.SetScaleType (Customize.ScaleType);

			RegisterForPush ();

			ImageLoader.Instance.ClearMemoryCache ();

			// Binding

			retryButton.Text = ViewModel.RetryButtonText;
			// Each tap starts another load call; the returned task is not awaited.
			retryButton.Click += (sender, e) => ViewModel.LoadAppResourcesAsync();
			// Loader and retry-button visibility and the status text follow the view model; the
			// subscriptions are disposed on destroy.
			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.ShowLoader)
				.Subscribe (show => progressBar.SetVisible (show, ViewStates.Invisible)));
			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.ShowRetryButton)
				.Subscribe (show => retryButton.SetVisible (show, ViewStates.Invisible)));
			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.Status)
				.Subscribe (status => statusTextView.Text = status));
			// Loading starts after the bindings exist, so the first status and loader changes are
			// displayed.
			ViewModel.LoadAppResourcesAsync ();
		}

		protected virtual void RegisterForPush ()
		{
			// Registration and notification observation both run only when auto push registration
			// is enabled in app settings.
			if (CVAppSettings.App.AutoPushRegister) {
				var pushManager = DI.GetService<PushNotificationsService> ();
				pushManager.RegisterForPushNotifications();
				pushManager.ObserveNotificationsWhichUserIsInterestedIn();
			}
		}



		protected override string GetActionBarTitle ()
		{
			// An empty title keeps the loading screen free of the app name.
			return "";
		}
	}
}
