// Stand-in for Android.App.ActivityAttribute (Xamarin.Android): declares an activity in the manifest. The device
// reads it: MainLauncher for the first screen, ConfigurationChanges to decide between OnConfigurationChanged and
// a restart, Label for the title.
using System;
using Android.Content.PM;

namespace Android.App
{
	[AttributeUsage (AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Theme { get; set; }
		public string Icon { get; set; }
		public bool MainLauncher { get; set; }
		public bool Exported { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
		public UiOptions UiOptions { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
	}
}
