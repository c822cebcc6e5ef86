// Stand-in for Android.Gms.Maps.Model.Polyline (Google Play Services): a line drawn on a map, until removed.
using System.Collections.Generic;
using System.Linq;

namespace Android.Gms.Maps.Model
{
	public class Polyline : Java.Lang.Object
	{
		readonly GoogleMap _map;

		internal Polyline (GoogleMap map, PolylineOptions options)
		{
			_map = map;
			Points = options.Points.ToList ();
			Color = options.Color;
			Width = options.Width;
			ZIndex = options.ZIndex;
		}

		public IList<LatLng> Points { get; set; }
		public int Color { get; set; }
		public float Width { get; set; }
		public float ZIndex { get; set; }

		public void Remove ()
		{
			_map.Polylines.Remove (this);
		}
	}
}
