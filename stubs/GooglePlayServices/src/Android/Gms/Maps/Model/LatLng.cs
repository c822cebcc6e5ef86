// Stand-in for Android.Gms.Maps.Model.LatLng (Google Play Services): a point on the map; like Maps, the
// latitude is clamped to [-90, 90] and the longitude wrapped into [-180, 180).
using System;

namespace Android.Gms.Maps.Model
{
	public class LatLng : Java.Lang.Object
	{
		public LatLng (double latitude, double longitude)
		{
			Latitude = Math.Max (-90, Math.Min (90, latitude));
			Longitude = -180 <= longitude && longitude < 180 ? longitude : ((longitude - 180) % 360 + 360) % 360 - 180;
		}

		public double Latitude { get; private set; }
		public double Longitude { get; private set; }
	}
}
