// Stand-in for Android.Gms.Maps.Model.MarkerOptions (Google Play Services): the position, title, snippet,
// icon and anchor of a marker to add to a map.
namespace Android.Gms.Maps.Model
{
	public class MarkerOptions : Java.Lang.Object
	{
		public MarkerOptions ()
		{
			AnchorU = 0.5f;
			AnchorV = 1f;
		}

		public LatLng Position { get; private set; }
		public string Title { get; private set; }
		public string Snippet { get; private set; }
		public BitmapDescriptor Icon { get; private set; }
		public float AnchorU { get; private set; }
		public float AnchorV { get; private set; }

		public MarkerOptions SetPosition (LatLng position)
		{
			Position = position;
			return this;
		}

		public MarkerOptions SetTitle (string title)
		{
			Title = title;
			return this;
		}

		public MarkerOptions SetSnippet (string snippet)
		{
			Snippet = snippet;
			return this;
		}

		public MarkerOptions SetIcon (BitmapDescriptor icon)
		{
			Icon = icon;
			return this;
		}

		public MarkerOptions InvokeIcon (BitmapDescriptor icon)
		{
			return SetIcon (icon);
		}

		public MarkerOptions Anchor (float u, float v)
		{
			AnchorU = u;
			AnchorV = v;
			return this;
		}
	}
}
