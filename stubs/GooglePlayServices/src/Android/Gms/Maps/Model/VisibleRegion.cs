// Stand-in for Android.Gms.Maps.Model.VisibleRegion (Google Play Services): the part of the map on screen.
namespace Android.Gms.Maps.Model
{
	public class VisibleRegion : Java.Lang.Object
	{
		internal VisibleRegion (LatLngBounds latLngBounds)
		{
			LatLngBounds = latLngBounds;
		}

		public LatLngBounds LatLngBounds { get; private set; }
	}
}
