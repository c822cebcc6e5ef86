// Stand-in for Android.Gms.Maps.UiSettings (Google Play Services): which controls a map shows.
namespace Android.Gms.Maps
{
	public class UiSettings : Java.Lang.Object
	{
		public bool CompassEnabled { get; set; }
		public bool MyLocationButtonEnabled { get; set; }
		public bool ZoomControlsEnabled { get; set; }
		public bool MapToolbarEnabled { get; set; }
	}
}
