// Stand-in for Android.Gms.Maps.IOnMapReadyCallback (Google Play Services): told when a map can be used.
namespace Android.Gms.Maps
{
	public interface IOnMapReadyCallback
	{
		void OnMapReady (GoogleMap googleMap);
	}
}
