// Stand-in for Android.App.ApplicationAttribute (Xamarin.Android): declares the app's Application class; the
// device creates the class that carries it.
using System;

namespace Android.App
{
	[AttributeUsage (AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class ApplicationAttribute : Attribute
	{
		public string Label { get; set; }
		public string Logo { get; set; }
		public string Icon { get; set; }
	}
}
