// Stand-in for Android.Gms.Maps.Model.BitmapDescriptorFactory (Google Play Services): makes marker images.
using Android.Graphics;

namespace Android.Gms.Maps.Model
{
	public static class BitmapDescriptorFactory
	{
		public static BitmapDescriptor DefaultMarker ()
		{
			return new BitmapDescriptor (null);
		}

		public static BitmapDescriptor FromBitmap (Bitmap image)
		{
			return new BitmapDescriptor (image);
		}
	}
}
