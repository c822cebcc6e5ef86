/*
 * Holds the app's service URLs, analytics id, version and calendar service id as constants. Apply
 * copies them, along with the app id, push token and home title, into CVAppSettings.
 */
using System;
using Mirivan.Mobile.eCommunity;

namespace BrilaNex
{
	public static class AppSettings
	{

		public const string AGGREGATOR_URL = "http://aggregator.example/";
		public const string TOUR_URL = "http://tour.example";

		public const string ANALYTICS_TRACKING_ID = "UAUAUAU";

		public const string VERSION = "v1.0 (build xxx)";

		public const string SERVICE_ID_CALENDAR = "calendar";


		/// <summary>
		/// Called from App.OnCreate before any other setup step there.
		/// </summary>
		public static void Apply ()
		{
			CVAppSettings.Urls.Aggregator = AGGREGATOR_URL;
			CVAppSettings.Urls.Tour = TOUR_URL;
			CVAppSettings.App.AppId = "YOUR_APP_ID";
			CVAppSettings.Analytics.TrackingId = ANALYTICS_TRACKING_ID;

			CVAppSettings.App.Version = VERSION;
			CVAppSettings.App.PushToken = "YOUR_PUSH_TOKEN";
			CVAppSettings.Titles.HomeTitle = "My SELRINIA";

			CVAppSettings.App.FavouritesEnabled = true;

			CVAppSettings.App.AutoPushRegister = true;
		}
	}
}
