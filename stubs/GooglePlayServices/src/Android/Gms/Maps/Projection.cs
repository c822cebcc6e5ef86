// Stand-in for Android.Gms.Maps.Projection (Google Play Services): maps the screen to the earth; its
// visible region is what the camera shows on the device's screen, less the map's padding.
using System;
using Android.Content;
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps
{
	public class Projection : Java.Lang.Object
	{
		internal Projection (CameraPosition camera, int width, int height)
		{
			// At zoom z the world is 256 * 2^z pixels wide, in Web Mercator.
			var world = 256 * Math.Pow (2, camera.Zoom);
			var x = (camera.Target.Longitude + 180) / 360 * world;
			var y = CameraUpdateFactory.MercatorY (camera.Target.Latitude) * world;
			// A view wider than the world shows all of it, from -180 to (just short of) 180.
			var west = width >= world ? -180 : (x - width / 2.0) / world * 360 - 180;
			var east = width >= world ? 180 - 1e-9 : (x + width / 2.0) / world * 360 - 180;
			VisibleRegion = new VisibleRegion (new LatLngBounds (
				new LatLng (Latitude ((y + height / 2.0) / world), west),
				new LatLng (Latitude ((y - height / 2.0) / world), east)));
		}

		public VisibleRegion VisibleRegion { get; private set; }

		// The inverse of CameraUpdateFactory.MercatorY.
		static double Latitude (double mercatorY)
		{
			return Math.Atan (Math.Sinh (Math.PI * (1 - 2 * mercatorY))) * 180 / Math.PI;
		}
	}
}
