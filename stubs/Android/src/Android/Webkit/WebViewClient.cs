// Stand-in for Android.Webkit.WebViewClient (Android host): told of a web view's page loads and links.
namespace Android.Webkit
{
	public class WebViewClient : Java.Lang.Object
	{
		public virtual bool ShouldOverrideUrlLoading (WebView view, string url)
		{
			return false;
		}

		public virtual WebResourceResponse ShouldInterceptRequest (WebView view, string url)
		{
			return null;
		}

		public virtual void OnPageFinished (WebView view, string url)
		{
		}
	}
}
