using System;
using Android.OS;
using Android.Util;
using Android.Content;
using Mirivan;

namespace Mirivan.Mobile.Toolkit
{
	public static class Device
	{
		public static bool RunLollipopOrHigher()
		{
			return (int)Android.OS.Build.VERSION.SdkInt >= (int)BuildVersionCodes.Lollipop;
		}

		public static bool IsPad()
		{
			//http://stackoverflow.com/questions/15719402/dp-value-into-inches-for-device-physical-size

			DisplayMetrics metrics = AndroidContext.SharedContext.Resources.DisplayMetrics;
			// Physical width in inches is pixels divided by dots per inch.
			float _x = (float)((double)metrics.WidthPixels / metrics.Xdpi);
			float _y = (float)((double)metrics.HeightPixels / metrics.Ydpi);

			// The diagonal in inches decides the result: a 3 x 5.2 inch screen gives a diagonal of
			// about 6.0, which counts as a pad.
			return Math.Sqrt (Math.Pow ((double)_x, 2.0) + (double)Math.Pow ((double)_y, 2.0)) >= 6.0;
		}
	}

	// Device's facts as properties, as the other callers read them; the free space is that of the app's disk.
	public static class MobileDevice
	{
		public static bool IsPad { get { return Device.IsPad (); } }
		public static ulong AvailableDiskSpace { get { return (ulong)new System.IO.DriveInfo (MobileDirectory.AppDocumentsDirectory).AvailableFreeSpace; } }
	}
}
