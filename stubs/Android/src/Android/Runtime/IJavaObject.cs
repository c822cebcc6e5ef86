// Stand-in for Android.Runtime.IJavaObject (Xamarin.Android runtime): an object with a Java-side handle.
using System;

namespace Android.Runtime
{
	public interface IJavaObject : IDisposable
	{
		IntPtr Handle { get; }
	}
}
