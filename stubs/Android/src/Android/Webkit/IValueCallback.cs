// Stand-in for Android.Webkit.IValueCallback (Android host): receives a value from a web view.
namespace Android.Webkit
{
	public interface IValueCallback
	{
		void OnReceiveValue (Java.Lang.Object value);
	}
}
