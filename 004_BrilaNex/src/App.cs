/*
 * Configures the application at startup: it fills the shared AResource and CVAppSettings values,
 * runs the base startup, then installs hooks that route calendar lists to a custom fragment and
 * set the screen orientation. Memory callbacks record background and low-memory state in
 * CVUserPreferences.
 */
using System;
using Android.App;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Mirivan.Mobile.eCommunity;
using Mirivan.Mobile.Toolkit;

namespace BrilaNex
{
	[Application (Label="My SELRINIA", Logo="@drawable/ic_launcher", Icon="@drawable/ic_launcher")]
	public class App : CVAndroidApp
	{
		public App (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public override void OnCreate ()
		{
			// Global settings are applied first, so they are in place before the AResource values
			// below are set and before base.OnCreate runs.
			AppSettings.Apply ();

			#region CVAndroidApp-specific

			AResource.Router.StarterActivityType = typeof(StarterActivity);
			AResource.Drawable.Splashscreen = Resource.Drawable.splash_screen;
			AResource.Color.SplaschscreenBackground = Mirivan.Mobile.Toolkit.CVColor.WhiteColor;

			#endregion

			#region BaseApp-specific

			AResource.Drawable.Placeholder = Resource.Drawable.placeholder;
			AResource.Drawable.Credits = Resource.Drawable.credits;

			#endregion

			#region EcommunityStarterActivity-specific

			EcommunityStarterActivity.Customize.ScaleType = Android.Widget.ImageView.ScaleType.CenterCrop;

			#endregion


			#region ListActivity-specific
			// Both colours are reused below for the search view, action bar icons, map markers and
			// tutorial pager indicator.
			CVColor bleu = new CVColor (1, 78, 144, 255);
			CVColor blanc= new CVColor (255,255,255,255);
			AResource.Color.SearchViewTextColor = bleu;
			AResource.Color.SearchViewBackgroundColor = blanc;
			AResource.Color.ActionBarIconsColor = blanc;

			#endregion

			#region MapActivity-specific

			AResource.Map.ZoomForSingleItem = 17;
			AResource.Map.MaxZoom = 19;
			AResource.Map.UseCustomMapTiles = false;

			#endregion

			#region GCM-specific
			AResource.Gcm.SenderId = "YOUR_GCM_SENDER_ID";
			#endregion

			// Everything assigned above is in place when the base startup runs, while the marker
			// and pager colours are assigned only after it returns.
			base.OnCreate ();

			#region BaseApp-after-specific

			AResource.Color.MarkerDefaultFillColor = blanc;
			AResource.Color.MarkerDefaultStrokeColor = bleu;
			AResource.Color.MarkerDefaultTextColor = bleu;
			AResource.Color.TutorialPagerIndicatorForegroundColor = bleu;
			AResource.Color.TutorialPagerIndicatorBackgroundColor = blanc;

			#endregion

			// Registered under the name "calendar", the same contract string that the calendar
			// fragment below is created with.
			DI.RegisterConstant (new CalendarItemsAdapter (), typeof(BaseItemsAdapter), "calendar");


			// Returns a CalendarItemsFragment when the parent id contains "calendar". A null view
			// model, parent or id, or any other id, yields null.
			ItemsListAndMapFragment.Customize.GetCustomItemsFragment = 
				(ViewModel) => {
				if (ViewModel != null && ViewModel.Parent != null && ViewModel.Parent.Id != null) {
					if (ViewModel.Parent.Id.Contains ("calendar")) {
						return  CalendarItemsFragment.NewInstance (ViewModel, "calendar");
					} 
				}
				return null; };
			
			// Detail screens whose parent id contains "photos" may rotate freely, and every other
			// activity is locked to portrait.
			BaseActivity.Customize.GetScreenOrientation = 
				(BaseActivity activity) => {
					if (activity is ItemsDetailActivity && (activity as ItemsDetailActivity).ViewModel.Parent.Id.Contains("photos")) {
							return Android.Content.PM.ScreenOrientation.Unspecified;
					}
					else {
					return Android.Content.PM.ScreenOrientation.Portrait;
					}
				};

		}
		public override void OnTrimMemory (Android.Content.TrimMemory level)
		{
			CVLog.Debug ("************************OnTrimMemory " + level);

			// Every trim level marks the app as in the background, and only Moderate also sets the
			// low-memory flag.
			CVUserPreferences.Instance.SetAppInBackground (true);
			switch (level) {
			case Android.Content.TrimMemory.Moderate:
				CVUserPreferences.Instance.SetAppHasLowMemory (true);
				break;
			}
		}

		public override void OnLowMemory ()
		{
			CVLog.Debug ("************************OnLowMemory");
			CVUserPreferences.Instance.SetAppHasLowMemory (true);
		}
	}

	[Activity (Label = "My SELRINIA", MainLauncher = true, Theme = "@style/AppTheme.Loading")]
	public class StarterActivity : EcommunityStarterActivity
	{
	}
}
