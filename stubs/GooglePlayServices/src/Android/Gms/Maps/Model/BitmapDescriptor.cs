// Stand-in for Android.Gms.Maps.Model.BitmapDescriptor (Google Play Services): a marker's image, the
// bitmap it was made from (null for the default pin).
using Android.Graphics;

namespace Android.Gms.Maps.Model
{
	public class BitmapDescriptor : Java.Lang.Object
	{
		internal BitmapDescriptor (Bitmap bitmap)
		{
			Bitmap = bitmap;
		}

		public Bitmap Bitmap { get; private set; }
	}
}
