// Stand-in for Android.Gms.Maps.GoogleMap (Google Play Services): a map on the device's screen; keeps its
// markers, polylines, tile overlays, camera, padding and settings, raises its events (the camera change
// after each move, on the main thread; the location fixes while the my-location layer is on), and lets the device
// tap a marker or an info window.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps
{
	public class GoogleMap : Java.Lang.Object
	{
		int _nextMarkerId;

		public GoogleMap ()
		{
			Markers = new List<Marker> ();
			Polylines = new List<Polyline> ();
			TileOverlays = new List<TileOverlay> ();
			CameraPosition = new CameraPosition (new LatLng (0, 0), 2);
			UiSettings = new UiSettings ();
		}

		public List<Marker> Markers { get; private set; }
		public List<Polyline> Polylines { get; private set; }
		public List<TileOverlay> TileOverlays { get; private set; }
		public CameraPosition CameraPosition { get; private set; }
		public UiSettings UiSettings { get; private set; }
		public bool MyLocationEnabled { get; set; }
		public int PaddingLeft { get; private set; }
		public int PaddingTop { get; private set; }
		public int PaddingRight { get; private set; }
		public int PaddingBottom { get; private set; }
		// The marker whose info window is open, if any.
		public Marker InfoWindowMarker { get; private set; }

		public event EventHandler<CameraChangeEventArgs> CameraChange;
		public event EventHandler<InfoWindowClickEventArgs> InfoWindowClick;
		public event EventHandler<MapClickEventArgs> MapClick;
		public event EventHandler<MyLocationChangeEventArgs> MyLocationChange;

		IOnInfoWindowClickListener _infoWindowClickListener;
		IOnMarkerClickListener _markerClickListener;

		// The map fills the device's screen; the padding is taken off it.
		internal int Width {
			get { return ContextHost.Current.Resources.DisplayMetrics.WidthPixels - PaddingLeft - PaddingRight; }
		}

		internal int Height {
			get { return ContextHost.Current.Resources.DisplayMetrics.HeightPixels - PaddingTop - PaddingBottom; }
		}

		public Projection Projection {
			get { return new Projection (CameraPosition, Width, Height); }
		}

		public Marker AddMarker (MarkerOptions options)
		{
			var marker = new Marker (this, "m" + _nextMarkerId++, options);
			Markers.Add (marker);
			return marker;
		}

		public Polyline AddPolyline (PolylineOptions options)
		{
			var polyline = new Polyline (this, options);
			Polylines.Add (polyline);
			return polyline;
		}

		public TileOverlay AddTileOverlay (TileOverlayOptions options)
		{
			var overlay = new TileOverlay (options);
			TileOverlays.Add (overlay);
			return overlay;
		}

		public void SetPadding (int left, int top, int right, int bottom)
		{
			PaddingLeft = left;
			PaddingTop = top;
			PaddingRight = right;
			PaddingBottom = bottom;
		}

		public void MoveCamera (CameraUpdate update)
		{
			CameraPosition = update.Apply (this);
			Looper.PostToMain (RaiseCameraChange);
		}

		// The device shows no animation: the camera lands at once.
		public void AnimateCamera (CameraUpdate update)
		{
			MoveCamera (update);
		}

		public void SetOnInfoWindowClickListener (IOnInfoWindowClickListener listener)
		{
			_infoWindowClickListener = listener;
		}

		public void SetOnMarkerClickListener (IOnMarkerClickListener listener)
		{
			_markerClickListener = listener;
		}

		internal void RaiseCameraChange ()
		{
			var handler = CameraChange;
			if (handler != null)
				handler (this, new CameraChangeEventArgs (CameraPosition));
		}

		// The device taps a marker: unless the listener consumes it, the camera centres on the
		// marker and its info window opens, as on a phone.
		public void TapMarker (Marker marker)
		{
			if (_markerClickListener != null && _markerClickListener.OnMarkerClick (marker))
				return;
			InfoWindowMarker = marker;
			MoveCamera (new CameraUpdate (map => new CameraPosition (marker.Position, map.CameraPosition.Zoom)));
		}

		// The device's location provider reports a fix: the my-location layer, while on, passes it on.
		public void ReportMyLocation (Android.Locations.Location location)
		{
			var handler = MyLocationChange;
			if (MyLocationEnabled && handler != null)
				handler (this, new MyLocationChangeEventArgs (location));
		}

		public void TapInfoWindow (Marker marker)
		{
			if (_infoWindowClickListener != null)
				_infoWindowClickListener.OnInfoWindowClick (marker);
			var handler = InfoWindowClick;
			if (handler != null)
				handler (this, new InfoWindowClickEventArgs (marker));
		}

		public interface IOnInfoWindowClickListener
		{
			void OnInfoWindowClick (Marker marker);
		}

		public interface IOnMarkerClickListener
		{
			bool OnMarkerClick (Marker marker);
		}

		public class CameraChangeEventArgs : EventArgs
		{
			public CameraChangeEventArgs (CameraPosition position)
			{
				Position = position;
			}

			public CameraPosition Position { get; private set; }
		}

		public class InfoWindowClickEventArgs : EventArgs
		{
			public InfoWindowClickEventArgs (Marker marker)
			{
				Marker = marker;
			}

			public Marker Marker { get; private set; }
		}

		public class MyLocationChangeEventArgs : EventArgs
		{
			public MyLocationChangeEventArgs (Android.Locations.Location location)
			{
				Location = location;
			}

			public Android.Locations.Location Location { get; private set; }
		}

		public class MapClickEventArgs : EventArgs
		{
			public MapClickEventArgs (LatLng point)
			{
				Point = point;
			}

			public LatLng Point { get; private set; }
		}
	}
}
