// Stand-in for Android.Gms.Maps.Model.CameraPosition (Google Play Services): where a map's camera looks.
namespace Android.Gms.Maps.Model
{
	public class CameraPosition : Java.Lang.Object
	{
		public CameraPosition (LatLng target, float zoom)
		{
			Target = target;
			Zoom = zoom;
		}

		public LatLng Target { get; private set; }
		public float Zoom { get; private set; }
	}
}
