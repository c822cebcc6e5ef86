// Stand-in for Android.OS.Build (Android host): the device's model and system version, set by the device.
namespace Android.OS
{
	public static class Build
	{
		public static string Model { get; set; } = "Device";

		public static class VERSION
		{
			static BuildVersionCodes _sdkInt = BuildVersionCodes.Lollipop;

			public static BuildVersionCodes SdkInt {
				get { return _sdkInt; }
				set { _sdkInt = value; }
			}
		}
	}
}
