// Stand-in for Android.Widget.Toast (Android host): a short message; Show adds it to its ContextHost's Toasts.
using Android.Content;

namespace Android.Widget
{
	public class Toast : Java.Lang.Object
	{
		readonly Context _context;

		Toast (Context context, string text, ToastLength duration)
		{
			_context = context;
			Text = text;
			Duration = duration;
		}

		public string Text { get; private set; }
		public ToastLength Duration { get; private set; }

		public static Toast MakeText (Context context, string text, ToastLength duration)
		{
			return new Toast (context, text, duration);
		}

		public void Show ()
		{
			lock (_context.Host.Toasts)
				_context.Host.Toasts.Add (this);
		}
	}

	public enum ToastLength
	{
		Short = 0,
		Long = 1
	}
}
