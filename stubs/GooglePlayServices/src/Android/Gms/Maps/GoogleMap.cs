// Stand-in for Android.Gms.Maps.GoogleMap (Google Play Services): a map; keeps its polylines, tile
// overlays and camera.
using System.Collections.Generic;
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps
{
	public class GoogleMap : Java.Lang.Object
	{
		public GoogleMap ()
		{
			Polylines = new List<Polyline> ();
			TileOverlays = new List<TileOverlay> ();
			CameraPosition = new CameraPosition (new LatLng (0, 0), 2);
		}

		public List<Polyline> Polylines { get; private set; }
		public List<TileOverlay> TileOverlays { get; private set; }
		public CameraPosition CameraPosition { get; private set; }

		public Polyline AddPolyline (PolylineOptions options)
		{
			var polyline = new Polyline (options);
			Polylines.Add (polyline);
			return polyline;
		}

		public TileOverlay AddTileOverlay (TileOverlayOptions options)
		{
			var overlay = new TileOverlay (options);
			TileOverlays.Add (overlay);
			return overlay;
		}

		public void MoveCamera (CameraUpdate update)
		{
			CameraPosition = update.Apply (CameraPosition);
		}

		// The device shows no animation: the camera lands at once.
		public void AnimateCamera (CameraUpdate update)
		{
			MoveCamera (update);
		}
	}
}
