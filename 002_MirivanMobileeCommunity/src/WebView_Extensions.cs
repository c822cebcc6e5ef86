/*
 * Configures a WebView for app content: JavaScript on, no caching, UTF-8 text, wide viewport with
 * zoom, and a custom client that handles navigation.
 */
using Android.Webkit;
using Android.Content;
using AViews = Android.Views;

namespace Mirivan.Mobile.eCommunity
{
	public static class WebView_Extensions
	{
		public static void Setup(this WebView self, Context context, IECommunityContextualActionHandler handler = null, bool useRouterToRedirect = true, bool fixWrap = false) {
			self.Settings.JavaScriptEnabled = true;
			self.Settings.CacheMode = CacheModes.NoCache;
			self.Settings.DefaultTextEncodingName = "utf-8";
			self.Settings.SetPluginState (WebSettings.PluginState.On);
			self.Settings.AllowFileAccess = true;
			self.Settings.UseWideViewPort = true;
			self.Settings.LoadWithOverviewMode = true;
			// File access is allowed, but pages loaded from file URLs may not read other files or
			// other origins.
			self.Settings.AllowUniversalAccessFromFileURLs = false;
			self.Settings.AllowFileAccessFromFileURLs = false;
			self.Settings.JavaScriptCanOpenWindowsAutomatically = true;
			// The client gets the context and the optional handler and flags, whose defaults are
			// no handler, routing redirects through the router, and no wrap fix.
			self.SetWebViewClient (new CVWebViewClient (context, handler, useRouterToRedirect, fixWrap));

			self.Settings.BuiltInZoomControls = true;
			// LayerType.None gives the view no separate layer, so it draws straight into the
			// window.
			self.SetLayerType (AViews.LayerType.None, null);
		}
	}
}
