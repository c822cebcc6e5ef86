// Stand-in for Android.Gms.Maps.Model.PolylineOptions (Google Play Services): the points, colour, width
// and z-index of a line to draw on a map.
using System.Collections.Generic;

namespace Android.Gms.Maps.Model
{
	public class PolylineOptions : Java.Lang.Object
	{
		public PolylineOptions ()
		{
			Points = new List<LatLng> ();
			Color = unchecked ((int)0xff000000);
			Width = 10;
		}

		public IList<LatLng> Points { get; private set; }
		public int Color { get; private set; }
		public float Width { get; private set; }
		public float ZIndex { get; private set; }

		public PolylineOptions Add (LatLng point)
		{
			Points.Add (point);
			return this;
		}

		public PolylineOptions InvokeColor (int color)
		{
			Color = color;
			return this;
		}

		public PolylineOptions InvokeWidth (float width)
		{
			Width = width;
			return this;
		}

		public PolylineOptions InvokeZIndex (float zIndex)
		{
			ZIndex = zIndex;
			return this;
		}
	}
}
