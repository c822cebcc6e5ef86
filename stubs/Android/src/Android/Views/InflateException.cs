// Stand-in for Android.Views.InflateException (Android host): a layout could not be built.
using System;

namespace Android.Views
{
	public class InflateException : Exception
	{
		public InflateException (string message) : base (message)
		{
		}

		public InflateException (string message, Exception innerException) : base (message, innerException)
		{
		}
	}
}
