// Stand-in for Android.Gms.Maps.Model.LatLngBounds (Google Play Services): a rectangle on the map.
namespace Android.Gms.Maps.Model
{
	/// <summary>
	/// Unlike Maps, this accepts a northeast corner south of the southwest.
	/// </summary>
	public class LatLngBounds : Java.Lang.Object
	{
		public LatLngBounds (LatLng southwest, LatLng northeast)
		{
			Southwest = southwest;
			Northeast = northeast;
		}

		public LatLng Southwest { get; private set; }
		public LatLng Northeast { get; private set; }

		public LatLng Center {
			get {
				var east = Northeast.Longitude < Southwest.Longitude ? Northeast.Longitude + 360 : Northeast.Longitude;
				return new LatLng ((Southwest.Latitude + Northeast.Latitude) / 2, (Southwest.Longitude + east) / 2);
			}
		}
	}
}
