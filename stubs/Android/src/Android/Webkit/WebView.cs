// Stand-in for Android.Webkit.WebView (Android host): shows a page; keeps its URL or HTML data (with base URL),
// the history (back/forward), settings, clients, JavaScript interfaces and the scripts evaluated (the device runs
// no JavaScript: a script's result is "null"). Loading a page asks the WebViewClient's ShouldInterceptRequest
// for it, then tells OnPageFinished (later on the main thread, at once when there is none). The device follows
// a link with FollowLink: the client's ShouldOverrideUrlLoading decides, else the page loads; it calls a
// JavaScript interface method with InvokeJavascriptInterface.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Webkit
{
	public class WebView : AbsoluteLayout
	{
		readonly List<string> _history = new List<string> ();
		readonly Dictionary<string, Java.Lang.Object> _interfaces = new Dictionary<string, Java.Lang.Object> ();
		int _current = -1;

		public WebView (Context context) : base (context)
		{
			Settings = new WebSettings ();
			EvaluatedScripts = new List<string> ();
		}

		public WebView (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			Settings = new WebSettings ();
			EvaluatedScripts = new List<string> ();
		}

		public WebView (Context context, IAttributeSet attrs, int defStyle) : this (context, attrs)
		{
		}

		public WebSettings Settings { get; private set; }
		public WebViewClient WebViewClient { get; private set; }
		public WebChromeClient WebChromeClient { get; private set; }

		// The page shown: its URL (the base URL for HTML data), the HTML data if it was given, the extra headers
		// of the last LoadUrl, and what the client's ShouldInterceptRequest answered for it.
		public string Url { get; private set; }
		public string Data { get; private set; }
		public IDictionary<string, string> Headers { get; private set; }
		public WebResourceResponse InterceptedResponse { get; private set; }
		public List<string> EvaluatedScripts { get; private set; }

		public virtual void SetWebViewClient (WebViewClient client)
		{
			WebViewClient = client;
		}

		public virtual void SetWebChromeClient (WebChromeClient client)
		{
			WebChromeClient = client;
		}

		public void LoadUrl (string url)
		{
			LoadUrl (url, null);
		}

		public void LoadUrl (string url, IDictionary<string, string> additionalHttpHeaders)
		{
			Headers = additionalHttpHeaders;
			Data = null;
			Navigate (url);
		}

		public void LoadDataWithBaseURL (string baseUrl, string data, string mimeType, string encoding, string historyUrl)
		{
			Data = data;
			Headers = null;
			Navigate (baseUrl ?? "about:blank");
		}

		void Navigate (string url)
		{
			_history.RemoveRange (_current + 1, _history.Count - _current - 1);
			_history.Add (url);
			_current++;
			Show (url);
		}

		void Show (string url)
		{
			Url = url;
			InterceptedResponse = null;
			var client = WebViewClient;
			Action load = () => {
				if (client == null || Url != url)
					return;
				if (Data == null)
					InterceptedResponse = client.ShouldInterceptRequest (this, url);
				client.OnPageFinished (this, url);
			};
			Looper.PostToMain (load);
		}

		// A link of the page followed by the user.
		public void FollowLink (string url)
		{
			if (WebViewClient != null && WebViewClient.ShouldOverrideUrlLoading (this, url))
				return;
			Data = null;
			Navigate (url);
		}

		public bool CanGoBack ()
		{
			return _current > 0;
		}

		public bool CanGoForward ()
		{
			return _current < _history.Count - 1;
		}

		public void GoBack ()
		{
			if (CanGoBack ())
				Show (_history [--_current]);
		}

		public void GoForward ()
		{
			if (CanGoForward ())
				Show (_history [++_current]);
		}

		public void Reload ()
		{
			if (Url != null)
				Show (Url);
		}

		public void EvaluateJavascript (string script, IValueCallback resultCallback)
		{
			EvaluatedScripts.Add (script);
			if (resultCallback != null)
				resultCallback.OnReceiveValue ("null");
		}

		public void AddJavascriptInterface (Java.Lang.Object @object, string name)
		{
			_interfaces [name] = @object;
		}

		// The page calls name.method(args): only [JavascriptInterface] methods can be called, as on Android.
		public object InvokeJavascriptInterface (string name, string method, params object[] args)
		{
			Java.Lang.Object target;
			if (!_interfaces.TryGetValue (name, out target))
				throw new InvalidOperationException (name + " is not defined");
			var found = target.GetType ().GetMethods ().FirstOrDefault (m => m.Name == method && m.GetParameters ().Length == args.Length
				&& m.IsDefined (typeof (JavascriptInterfaceAttribute), true));
			if (found == null)
				throw new InvalidOperationException (name + "." + method + " is not a function");
			return found.Invoke (target, args);
		}
	}
}
