// Stand-in for Android.Content.BroadcastReceiverAttribute (Xamarin.Android): declares a manifest receiver.
using System;

namespace Android.Content
{
	[AttributeUsage (AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class BroadcastReceiverAttribute : Attribute
	{
		public string Permission { get; set; }
	}
}
