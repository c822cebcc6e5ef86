/*
 * Holds process-wide configuration for the app as public static fields grouped into nested static
 * classes, with defaults set here and values assigned by other code at run time. Two methods read
 * the stored AppResources record. One copies its analytics and Insights keys into these fields and
 * starts Xamarin.Insights. The other decides whether the resources are old enough, relative to the
 * user's refresh delay, to send the app to the splash screen.
 */
using System;
using Mirivan.Mobile.Toolkit;
using System.Collections.Generic;

namespace Mirivan.Mobile.eCommunity
{
    public static class CVAppSettings
    {
        public static void SetupAnalyticsAndInsightsKeysFromAppResources()
        {
            // Nothing is changed when no resources are stored, so the key fields keep their prior
            // values.
            var res = AppResources.GetCurrentResources();
            if (res != null)
            {
                Analytics.TrackingId = res.AnalyticsId;
                Insights.ApiKey = res.InsightsId;

                // Only a null key skips initialization; an empty string still reaches Initialize.
                // An exception from Initialize is logged as a warning and not rethrown.
                if (Insights.ApiKey != null)
                {
                    try
                    {
                        Xamarin.Insights.Initialize(Insights.ApiKey, AndroidContext.SharedContext);
                    }
                    catch (Exception e)
                    {
                        CVLog.Warning("SetupAnalyticsAndInsightsKeysFromAppResources : " + e.Message + " " + e.StackTrace);
                    }
                }
            }
        }

        public static bool ShouldNavigateToSplashScreen()
        {
            var res     = AppResources.GetCurrentResources();
            // With no stored resources the date is default(DateTime), and bundled resources are
            // saved with that same date, so Now minus it exceeds any realistic refresh delay and
            // the method returns true.
            var date    = res != null ? res.UpdatedAt : default(DateTime);

            var dateTimestamp  = date.ToUnixTimestamp();
            var refreshTime    = CVUserPreferences.Instance.GetRefreshDelay();

            // True when the stored resources are older than the user's refresh delay, e.g. a
            // 1-hour delay and an UpdatedAt 90 minutes ago gives true.
            return ( DateTime.Now - date ) > refreshTime;

        }

        #region Items

        public static class Items
        {
            public static bool   ShouldLoadResources           = false;
            public static CVColor LastUpdateDateTextColor        = CVColor.BlackColor;
        }

        #endregion

        #region Urls

        public static class Urls
        {
            public static string Aggregator = string.Empty;
            public static string Tour       = string.Empty;
        }

        #endregion

        #region SeedDb

        public static class SeedDb
        {
            public static string Path;
            /// <summary>
            /// Starts at 1.
            /// </summary>
            public static int    Version = 1;
        }

        #endregion

        #region Analytics

        public static class Analytics
        {
            public static string TrackingId;
        }

        #endregion

        #region Steps

        public static class Steps
        {
            public static bool ShowReportIncident = false;
        }

        #endregion

        #region Circuit

        public static class Circuit
        {
            public static bool IsTransparency = false;
            public static bool IncludeBeta    = false;
        }

        #endregion


        #region App


        public static class App
        {
            /// <summary>
            /// Starts null; code that reads it must handle the unset case.
            /// </summary>
            public static string       PushToken                        = null;
            public static string       Version                          = "";
            public static string       AppId = "";
            /// <summary>
            /// A constant header name, unlike AppId, which holds the value and starts empty.
            /// </summary>
            public const  string       AppIdKey                         = "X-ecommunity-appid";
            public static bool         AutoPushRegister                 = false;
            public static bool         PushIsSandbox                    = false;
            /// <summary>
            /// Starts null, not as an empty list, so readers must handle null.
            /// </summary>
            public static List<string> ServicesIdActivateFavorites      = null;
            public static bool         FavouritesEnabled                = false;
            public static bool         ShouldPlaySoundOnFlash           = false;
            public static bool         ShouldLoadCircuitsOnSplashscreen = false;
            public static bool         ShouldLoadCircuitsTiles          = false;
            public static bool         ShouldSendStats                  = true;
        }

        #endregion

        #region Settings

        public static class Settings
        {
            public static bool         ShowRefreshDelayOption     = true;
        }

        #endregion

        #region Home

        public static class Home
        {
            public static int         DefaultMosaicRatio         = 100;
            public static bool        HomeScrennCanRotateForPad  = true;
        }

        #endregion

        #region ItemsToolbar

        public static class ItemsToolbar
        {
            public static bool         ShowMapButton  = true;
            public static bool         ShowRouteButton  = true;
        }

        #endregion

        #region Titles

        public static class Titles
        {
            public static string  HomeTitle = "";
        }

        #endregion

        #region NavigationBar
        
        public static class NavigationBar
        {
            public static bool  UseColorFromServer = true;
        }

        #endregion

        #region ToolBar
        
        public static class ToolBar
        {
            public static bool  UseColorFromServer = true;
        }

        #endregion

        #region Insights

        public static class Insights
        {
            public static string ApiKey;
        }

        #endregion

        #region SharePoint

        public static class SharePoint
        {
            /// <summary>
            /// Header names only; the values come from elsewhere.
            /// </summary>
            public const string  HeaderFilterKey         = "X-ecommunity-sharepoint-dataprovider-filter";
            public const string  HeaderUserNameKey       = "X-ecommunity-sharepoint-dataprovider-username";
            public const string  HeaderPasswordKey       = "X-ecommunity-sharepoint-dataprovider-password";
        }

        #endregion
    }
}
