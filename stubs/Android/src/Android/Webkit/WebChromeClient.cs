// Stand-in for Android.Webkit.WebChromeClient (Android host): handles a web view's browser chrome, such as the
// file picker a page asks for.
namespace Android.Webkit
{
	public class WebChromeClient : Java.Lang.Object
	{
		public abstract class FileChooserParams : Java.Lang.Object
		{
		}

		public virtual bool OnShowFileChooser (WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams)
		{
			return false;
		}
	}
}
