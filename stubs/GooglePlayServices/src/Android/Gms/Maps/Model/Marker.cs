// Stand-in for Android.Gms.Maps.Model.Marker (Google Play Services): a marker on a map, with the id the map
// gave it ("m0", "m1", ...), its position, title, snippet and icon.
namespace Android.Gms.Maps.Model
{
	public class Marker : Java.Lang.Object
	{
		readonly GoogleMap _map;

		internal Marker (GoogleMap map, string id, MarkerOptions options)
		{
			_map = map;
			Id = id;
			Position = options.Position;
			Title = options.Title;
			Snippet = options.Snippet;
			Icon = options.Icon ?? BitmapDescriptorFactory.DefaultMarker ();
		}

		public string Id { get; private set; }
		public LatLng Position { get; set; }
		public string Title { get; set; }
		public string Snippet { get; set; }
		public BitmapDescriptor Icon { get; private set; }

		public void SetIcon (BitmapDescriptor icon)
		{
			Icon = icon;
		}

		public void Remove ()
		{
			_map.Markers.Remove (this);
		}
	}
}
