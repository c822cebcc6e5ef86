/*
 * Hosts a WebView that shows either supplied HTML or a URL, with an optional menu for back,
 * forward, reload, open-in-app and share, and lets pages pick an image for file inputs.
 * NewInstance stores every parameter in the argument Bundle, and OnCreateView reads them back to
 * configure the WebView. FileChooserWebChromeClient sends both the older openFileChooser call and
 * OnShowFileChooser to a callback that keeps the page's value callback and starts an image picker.
 * OnActivityResult then hands the picked Uri back through that kept callback.
 */
using System.Collections.Generic;
using System.Text;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using i18nNet;
using Mirivan.Mobile.Toolkit;
using System;
using Android.Provider;

namespace Mirivan.Mobile.eCommunity
{
	internal class FileChooserWebChromeClient : WebChromeClient
	{
		private Action<IValueCallback, Java.Lang.String, Java.Lang.String> callback;

		public FileChooserWebChromeClient (Action<IValueCallback, Java.Lang.String, Java.Lang.String> callback)
		{
			this.callback = callback;
		}

		/// <summary>
		/// Export makes this method visible to Java under this exact name, so WebViews that call
		/// openFileChooser reach it; it is not an override.
		/// </summary>
		[Java.Interop.Export]
		public void openFileChooser (IValueCallback uploadMsg, Java.Lang.String acceptType, Java.Lang.String capture)
		{
			callback (uploadMsg, acceptType, capture);
		}

		public override bool OnShowFileChooser(WebView webView, IValueCallback uploadMsg, FileChooserParams fileChooserParams)
		{
			CVLog.Debug ("3");
			try
			{
				callback(uploadMsg, null, null);
			}
			catch (Exception e)
			{
				CVLog.Debug (string.Format ("4 {0}", e.Message));
			}

			// Returning true tells the WebView that the result will come through uploadMsg, which
			// OnActivityResult supplies later; an exception from the callback is only logged.
			return true;
		}
	}

	public class WebFragment : BaseFragment
	{
		public class Customize { 
			public static Func<Dictionary<string,string>> CreateAdditionnalHeaders;
		}

		/// <summary>
		/// Request codes passed to StartActivityForResult; OnActivityResult does not branch on
		/// them.
		/// </summary>
		private static int GALLERY_INTENT_CALLED = 2;
		private static int GALLERY_KITKAT_INTENT_CALLED = 1;
		/// <summary>
		/// Set by the chooser callback and read in OnActivityResult: the page's pending value
		/// callback.
		/// </summary>
		private IValueCallback _uploadMessage;

		public static WebFragment NewInstance (string html, string baseUrl, string url, bool showMenu = false, IECommunityContextualActionHandler handler = null, bool useRouterToRedirect = true)
		{
			var fragment = new WebFragment ();
			var args = new Bundle ();
			args.PutString ("html", html);
			args.PutString ("baseUrl", baseUrl);
			args.PutString ("url", url);
			args.PutExtra ("handler", handler);
			args.PutBoolean ("showMenu", showMenu);
			args.PutBoolean ("useRouterToRedirect", useRouterToRedirect);
			fragment.Arguments = args;
			return fragment;
		}

		Android.Webkit.WebView _webview;
		bool _shouldShowMenu;

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			// Without this, OnCreateOptionsMenu is not called for this fragment.
			HasOptionsMenu = true;
		}

		const int GO_BACK_ID = 0;
		const int GO_FORWARD_ID = 1;
		const int RELOAD_ID = 2;
		const int OPEN_APP_ID = 3;
		const int SHARE_ID = 4;

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var html = Arguments.GetString ("html");
			var baseUrl = Arguments.GetString ("baseUrl");
			var url = Arguments.GetString ("url");
			var useRouterToRedirect = Arguments.GetBoolean ("useRouterToRedirect");
			var handler = Arguments.GetExtra<IECommunityContextualActionHandler> ("handler");
			_shouldShowMenu = Arguments.GetBoolean ("showMenu");

			var view = inflater.Inflate (Resource.Layout.fragment_webview, container, false);

			_webview = view.FindViewById<Android.Webkit.WebView> (Resource.Id.webview);
			_webview.Setup (Activity, handler, useRouterToRedirect, false);
			var webChromeClient = new FileChooserWebChromeClient ((IValueCallback uploadMsg, Java.Lang.String acceptType, Java.Lang.String capture) => {
				CVLog.Debug ("2.1");
				_uploadMessage = uploadMsg;

				// API 19 is KitKat: before it the picker uses ACTION_GET_CONTENT, and from it on
				// ACTION_OPEN_DOCUMENT with CATEGORY_OPENABLE, both limited to images.
				if ((int)Android.OS.Build.VERSION.SdkInt < 19)
				{
					CVLog.Debug ("2.2");
					var i = new Intent(Intent.ActionGetContent);
					i.SetType("image/*");
					StartActivityForResult(Intent.CreateChooser(i, "File Chooser"), GALLERY_INTENT_CALLED);

				}
				else
				{
					CVLog.Debug ("2.3");
					var i = new Intent(Intent.ActionOpenDocument);
					i.AddCategory (Intent.CategoryOpenable);
					i.SetType("image/*");
					this.StartActivityForResult(Intent.CreateChooser(i, "File Chooser"), GALLERY_KITKAT_INTENT_CALLED);
					CVLog.Debug ("2.4");
				}
			});
			_webview.SetWebChromeClient (webChromeClient);
			CVLog.Debug ("1");
			// HTML takes precedence over url, and only the url branch sets _uri, so with HTML
			// content the open-app and share items do nothing.
			if (html != null) {
				_webview.LoadDataWithBaseURL (baseUrl, html, "text/html", "utf-8", null);
			} else if (url != null) {
				Dictionary<string, string> additionnalHeaders = new Dictionary<string, string>();
				// Extra request headers come from the optional static hook; otherwise an empty
				// dictionary is sent.
				if (Customize.CreateAdditionnalHeaders != null)
				{
					additionnalHeaders = Customize.CreateAdditionnalHeaders();
				}
				_webview.LoadUrl (url, additionnalHeaders);
				_uri = new System.Uri (url);
			}
			_webview.Settings.BuiltInZoomControls = true;

			return view;
		}

		public override void OnActivityResult (int requestCode, int resultCode, Intent data)
		{
			CVLog.Debug ("5");
			// With no pending callback the result is ignored; with one, a missing Uri, as from a
			// cancelled picker, is reported as null so the WebView can open a chooser again.
			if (_uploadMessage != null)
			{
				if (data != null && data.Data != null)
				{
					// Older WebViews (openFileChooser) expect a single Uri, newer ones a one-element array.
					Android.Net.Uri[] pickedUris = new Android.Net.Uri[]{ data.Data };
					if (Android.OS.Build.VERSION.SdkInt < Android.OS.BuildVersionCodes.Lollipop)
						_uploadMessage.OnReceiveValue (data.Data);
					else
						_uploadMessage.OnReceiveValue (pickedUris);
				}
				else
				{
					_uploadMessage.OnReceiveValue (null);
				}
			}
			CVLog.Debug ("6");
			base.OnActivityResult (requestCode, resultCode, data);
		}


		public override void OnCreateOptionsMenu (IMenu menu, MenuInflater inflater)
		{
			base.OnCreateOptionsMenu (menu, inflater);

			if (_shouldShowMenu)
			{
				// Clear removes any items added before this point, so only these five show when
				// the menu is enabled.
				menu.Clear ();

				menu.Add (0, GO_BACK_ID, 0, "go_back".Translate ()).SetIcon (ActionBarIcon.Create (Resource.Drawable.ic_chevron_left_white_48dp)).SetShowAsAction (ShowAsAction.IfRoom);
				menu.Add (0, GO_FORWARD_ID, 1, "go_forward".Translate ()).SetIcon (ActionBarIcon.Create (Resource.Drawable.ic_chevron_right_white_48dp)).SetShowAsAction (ShowAsAction.IfRoom);
				menu.Add (0, RELOAD_ID, 2, "reload".Translate ()).SetIcon (ActionBarIcon.Create (Resource.Drawable.ic_refresh_white_48dp)).SetShowAsAction (ShowAsAction.IfRoom);
				menu.Add (0, OPEN_APP_ID, 3, "open_app".Translate ()).SetIcon (ActionBarIcon.Create (Resource.Drawable.ic_apps_white_48dp)).SetShowAsAction (ShowAsAction.IfRoom);
				menu.Add (0, SHARE_ID, 4, "share".Translate ()).SetIcon (ActionBarIcon.Create (Resource.Drawable.ic_share)).SetShowAsAction (ShowAsAction.IfRoom);
			}
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			int id = item.ItemId;

			switch (id) {
			case GO_BACK_ID:
				if (_webview != null && _webview.CanGoBack ()) {
					_webview.GoBack ();
				}
				break;
			case GO_FORWARD_ID:
				if (_webview != null && _webview.CanGoForward ()) {
					_webview.GoForward ();
				}
				break;
			case RELOAD_ID:
				if (_webview != null) {
					_webview.Reload ();
				}
				break;
			case OPEN_APP_ID:
				// Open-app and share need the URL captured in OnCreateView, so they are skipped
				// when the content came from HTML.
				if (_uri == null) break;
				var router = DI.GetService<IECommunityRouter>();
				router.NavigateToUri(_uri, true, null, false, false);
				break;
			case SHARE_ID:
				if (_uri == null) break;
				var sendIntent = GetShareIntentWithLink (_uri.ToString ());
				this.Activity.StartActivity (sendIntent);
				break;
			}

			// Every case, handled or not, still goes on to the base implementation, whose result
			// is returned.
			return base.OnOptionsItemSelected (item);
		}

		System.Uri _uri;

		public void ReloadUrl (string url)
		{
			// Loads url without the additional headers and without updating _uri, so share and
			// open-app keep using the first URL.
			_webview.LoadUrl (url);
		}

		private Intent GetShareIntentWithLink (string link)
		{
			var intent = new Intent ();
			intent.SetAction (Intent.ActionSend);
			intent.PutExtra (Intent.ExtraText, link);
			intent.SetType ("text/plain");
			return intent;
		}
	}
}
