// Stand-in for Android.Webkit.JavascriptInterfaceAttribute (Android host): a method a page's script may call.
using System;

namespace Android.Webkit
{
	[AttributeUsage (AttributeTargets.Method)]
	public sealed class JavascriptInterfaceAttribute : Attribute
	{
	}
}
