// Stand-in for Android.App.Application (Android host): the app's process-wide object. Made by the device,
// which sets it as its ContextHost's Application and calls OnCreate before the first activity.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.App
{
	public class Application : Context
	{
		public Application ()
		{
		}

		protected Application (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public virtual void OnCreate ()
		{
		}

		public virtual void OnLowMemory ()
		{
		}

		public virtual void OnTrimMemory (TrimMemory level)
		{
		}
	}
}
