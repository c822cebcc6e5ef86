/*
 * Routes clicked links to app handlers instead of loading them, and serves requests from locally
 * cached files when a cached copy exists. Clicks are checked in this order: tel:, mailto:, the
 * optional contextual handler, and then router navigation if that is enabled. The class implements
 * IWebViewFixWrapClient so it can be set on a WebViewFixWrap, and with fixWrap it repeats that
 * view's height reset after each page.
 */
using Android.Webkit;
using Mirivan.Mobile.Toolkit;
using System;

using Android.Content;
using Android.Views;
using System.IO;

namespace Mirivan.Mobile.eCommunity
{
	public class CVWebViewClient : WebViewClient, WebViewFixWrap.IWebViewFixWrapClient
	{
		private Context _context;
		private IECommunityContextualActionHandler _contextualActionHandler;
		private bool _useRouterToRedirect;
		private bool _fixWrap;

		public CVWebViewClient(Context context, IECommunityContextualActionHandler contextualActionHandler = null, bool useRouterToRedirect = false, bool fixWrap = false)
		{
			_context = context;
			_contextualActionHandler = contextualActionHandler;
			_useRouterToRedirect = useRouterToRedirect;
			_fixWrap = fixWrap;
		}

		public override bool ShouldOverrideUrlLoading (WebView view, string url)
		{
			CVLog.Debug ("CVWebClient url clicked " + url);
			// Returning true stops the WebView from loading the URL itself, while false lets it
			// load normally; because the branches run in order, tel: and mailto: links never reach
			// the contextual handler.
			var handled = false;

			var uri = new Uri(url);
			IECommunityRouter ecommunityRouter = DI.GetService<IECommunityRouter> ();
			if (url.StartsWith ("tel:"))
			{
				ecommunityRouter.CallNumber (uri, uri.TelNumber(), true);
				handled = true;
			}
			else if (url.StartsWith ("mailto:"))
			{
			    ecommunityRouter.MailTo(uri, null, true);
				handled = true;
			}
			else if (_contextualActionHandler != null && _contextualActionHandler.CanHandleClickedContextualLink (uri))
			{
				_contextualActionHandler.ContextualLinkClicked (uri);
				handled = true;
			}
			else if (_useRouterToRedirect && ecommunityRouter != null && ecommunityRouter.CanNavigateToUri(uri))
			{
				ecommunityRouter.NavigateToUri (uri);
				handled = true;
			}

			return handled;
		}

		public override WebResourceResponse ShouldInterceptRequest (WebView view, string url)
		{
			var uri = new Uri(url);
			if(uri != null)
			{
				var path = uri.CachedPath();
				// A cached file replaces the network load; its stream is handed to the response
				// for the WebView to read.
				if(path != null && File.Exists(path))
				{
					string extension = global::System.IO.Path.GetExtension(path);
					// SDK 21 and up support the constructor with status and headers, which adds a
					// wildcard cross-origin header to the local response.
					if((int)Android.OS.Build.VERSION.SdkInt >= 21)
					{
						var headers = new global::System.Collections.Generic.Dictionary<string, string>();
						headers.Add("Access-Control-Allow-Origin", "*");
						return new WebResourceResponse(MimeType.FromExtension(extension), "utf-8", 200, "OK", headers, new FileStream(path, FileMode.Open, FileAccess.Read));
					}
					else
					{
						return new WebResourceResponse(MimeType.FromExtension(extension), "utf-8", new FileStream(path, FileMode.Open, FileAccess.Read));
					}
				}
			}
			return base.ShouldInterceptRequest (view, url);
		}

		public override void OnPageFinished (WebView view, string url)
		{
			if (_fixWrap)
			{
				// Resetting the height to WrapContent after the page loads lets the view be
				// measured to fit its content, matching WebViewFixWrap's own client.
				var layoutProp = view.LayoutParameters;
				layoutProp.Height = ViewGroup.LayoutParams.WrapContent;
				view.LayoutParameters = layoutProp;

				base.OnPageFinished (view, url);
			}
			else
			{
				base.OnPageFinished (view, url);
			}
		}
	}
}
