// Stand-in for Java.Lang.Object (Android host): the base of the Java-side objects.
using System;
using Android.Runtime;

namespace Java.Lang
{
	public class Object : IDisposable
	{
		public Object ()
		{
		}

		public Object (IntPtr handle, JniHandleOwnership transfer)
		{
		}

		public void Dispose ()
		{
			Dispose (true);
			GC.SuppressFinalize (this);
		}

		protected virtual void Dispose (bool disposing)
		{
		}
	}
}
