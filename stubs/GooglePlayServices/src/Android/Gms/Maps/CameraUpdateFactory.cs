// Stand-in for Android.Gms.Maps.CameraUpdateFactory (Google Play Services): makes camera moves. A move to
// bounds centres them at the largest zoom that shows them, with the padding, on the device's screen.
using System;
using Android.Content;
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps
{
	public static class CameraUpdateFactory
	{
		public static CameraUpdate NewLatLngZoom (LatLng latLng, float zoom)
		{
			return new CameraUpdate (_ => new CameraPosition (latLng, zoom));
		}

		public static CameraUpdate NewLatLngBounds (LatLngBounds bounds, int padding)
		{
			return new CameraUpdate (_ => {
				var screen = ContextHost.Current.Resources.DisplayMetrics;
				// At zoom z the world is 256 * 2^z pixels wide, in Web Mercator.
				var width = (bounds.Northeast.Longitude - bounds.Southwest.Longitude + 360) % 360 / 360;
				var height = Math.Abs (MercatorY (bounds.Northeast.Latitude) - MercatorY (bounds.Southwest.Latitude));
				var zoomX = Math.Log ((screen.WidthPixels - 2 * padding) / (256 * Math.Max (width, 1e-9)), 2);
				var zoomY = Math.Log ((screen.HeightPixels - 2 * padding) / (256 * Math.Max (height, 1e-9)), 2);
				return new CameraPosition (bounds.Center, (float)Math.Max (0, Math.Min (21, Math.Min (zoomX, zoomY))));
			});
		}

		// The latitude's place on the Mercator map, from 0 (north edge) to 1 (south edge).
		static double MercatorY (double latitude)
		{
			var sin = Math.Sin (latitude * Math.PI / 180);
			return 0.5 - Math.Log ((1 + sin) / (1 - sin)) / (4 * Math.PI);
		}
	}
}
