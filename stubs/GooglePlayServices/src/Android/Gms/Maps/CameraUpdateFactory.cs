// Stand-in for Android.Gms.Maps.CameraUpdateFactory (Google Play Services): makes camera moves. A move to
// bounds centres them at the largest zoom that shows them, with the padding, on the map (the device's
// screen less the map's padding) or on the given size.
using System;
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps
{
	public static class CameraUpdateFactory
	{
		public static CameraUpdate NewLatLngZoom (LatLng latLng, float zoom)
		{
			return new CameraUpdate (_ => new CameraPosition (latLng, zoom));
		}

		public static CameraUpdate ZoomTo (float zoom)
		{
			return new CameraUpdate (map => new CameraPosition (map.CameraPosition.Target, zoom));
		}

		public static CameraUpdate NewLatLngBounds (LatLngBounds bounds, int padding)
		{
			return new CameraUpdate (map => Fit (bounds, map.Width, map.Height, padding));
		}

		public static CameraUpdate NewLatLngBounds (LatLngBounds bounds, int width, int height, int padding)
		{
			return new CameraUpdate (_ => Fit (bounds, width, height, padding));
		}

		static CameraPosition Fit (LatLngBounds bounds, int widthPixels, int heightPixels, int padding)
		{
			// At zoom z the world is 256 * 2^z pixels wide, in Web Mercator.
			var width = (bounds.Northeast.Longitude - bounds.Southwest.Longitude + 360) % 360 / 360;
			var height = Math.Abs (MercatorY (bounds.Northeast.Latitude) - MercatorY (bounds.Southwest.Latitude));
			var zoomX = Math.Log ((widthPixels - 2 * padding) / (256 * Math.Max (width, 1e-9)), 2);
			var zoomY = Math.Log ((heightPixels - 2 * padding) / (256 * Math.Max (height, 1e-9)), 2);
			return new CameraPosition (bounds.Center, (float)Math.Max (0, Math.Min (21, Math.Min (zoomX, zoomY))));
		}

		// The latitude's place on the Mercator map, from 0 (north edge) to 1 (south edge).
		internal static double MercatorY (double latitude)
		{
			var sin = Math.Sin (latitude * Math.PI / 180);
			return 0.5 - Math.Log ((1 + sin) / (1 - sin)) / (4 * Math.PI);
		}
	}
}
