/*
 * Abstract map fragment that groups geolocated items into buckets and shows one marker per bucket
 * visible on screen. Subclasses supply the items, the bucket limit for a window, the marker look
 * and the click handling. OnResume loads the items and requests the map, and OnMapReady subscribes
 * to camera and location events. Each camera change recomputes the window, rebuilds the main
 * bucket if needed, and adds or removes markers by diffing the old and new buckets. Two
 * dictionaries link markers and buckets both ways, so an info-window tap finds its bucket.
 */
using Android.Gms.Maps;
using System.Collections.Generic;
using System.Linq;
using Mirivan.Mobile.Toolkit;
using Android.Gms.Maps.Model;
using System;
using Android.Views;

namespace Mirivan.Mobile.eCommunity
{
	public abstract class QTMapFragment : SupportMapFragment, GoogleMap.IOnInfoWindowClickListener, IOnMapReadyCallback
	{
		bool _mapIsReady;
		/// <summary>
		/// Starts true so the first explicit move fits the camera to the items; it is cleared after
		/// one successful fit and set again on each resume.
		/// </summary>
		bool _needToMoveToItems = true;

		QTBucket _mainBucket;
		List<QTBucket> _buckets;
		Dictionary<QTBucket, Android.Gms.Maps.Model.Marker> _markerForBucket;
		/// <summary>
		/// Keyed by marker id, because the info-window callback supplies a marker and the bucket
		/// must be found from it.
		/// </summary>
		Dictionary<string, QTBucket> _bucketForMarker;

		IEnumerable<Geolocalizable> _items;
		QTBounds _currentWindow; 
		/// <summary>
		/// Used only until the first call to GetCurrentBucketLimit replaces it.
		/// </summary>
		int _currentBucketLimit = 25;

		GoogleMap _map;

		protected abstract IEnumerable<Geolocalizable> Items ();
		protected abstract void OnBucketClick (QTBucket bucket);
		protected abstract MarkerOptions MarkerOptionsForBucket (QTBucket bucket);
		protected abstract void OnMapIsReady();
		protected abstract int GetCurrentBucketLimit (QTBounds window);

		public CVLocationCoordinate2D DefaultCoordinates { get; set; }
		public int DefaultZoom { get; set; }

		public override void OnCreate (Android.OS.Bundle savedInstanceState)
		{
			// Set before base.OnCreate, so the first location fix zooms to the user unless a
			// subclass turns this off.
			ZoomOnUser = true;
			base.OnCreate (savedInstanceState);
			_buckets = new List<QTBucket> ();
			_markerForBucket = new Dictionary<QTBucket, Android.Gms.Maps.Model.Marker> ();
			_bucketForMarker = new Dictionary<string, QTBucket> ();
			_mapIsReady = false;
		}

		public override void OnResume ()
		{
			base.OnResume ();
			// Only items with valid coordinates are kept; RefreshItems applies the same filter
			// again.
			_items = Items ().Where (i => i.Coordinate.IsValid);
			_needToMoveToItems = true;
			RefreshCurrentBucketLimit ();
			RefreshItems (_items);

			// OnMapReady runs again on each resume and re-attaches the camera handler that OnPause
			// detaches.
			GetMapAsync (this);
		}

		void _map_CameraChange (object sender, GoogleMap.CameraChangeEventArgs e)
		{
			var projection = _map.Projection;
			var visibleRegion = projection.VisibleRegion;
			var latlngBounds = visibleRegion.LatLngBounds;
			// QTBounds takes the north-east latitude and longitude first, then the south-west
			// pair, the same order as the world bounds in InitMainBucketIfNeeded.
			_currentWindow = new QTBounds (latlngBounds.Northeast.Latitude, latlngBounds.Northeast.Longitude, latlngBounds.Southwest.Latitude, latlngBounds.Southwest.Longitude);
			RefreshCurrentBucketLimit ();

			InitMainBucketIfNeeded ();
			RefreshBucketsAndMarkers ();

			// After the markers are refreshed, any zoom outside the configured range is animated
			// back to the nearest limit; the resulting camera change runs this handler again.
			if (_map.CameraPosition.Zoom > AResource.Map.MaxZoom) {
				var update = Android.Gms.Maps.CameraUpdateFactory.ZoomTo ((float)AResource.Map.MaxZoom);
				_map.AnimateCamera (update);
			}
			if (_map.CameraPosition.Zoom < AResource.Map.MinZoom) {
				var update = Android.Gms.Maps.CameraUpdateFactory.ZoomTo ((float)AResource.Map.MinZoom);
				_map.AnimateCamera (update);
			}
		}

		public void MoveMapToItemsIfNeeded (bool force = false)
		{
			if (_map != null) {
				if (force || _needToMoveToItems) {
					if (_items.Count () > 0) {
						var itemsWithValidCoordinates = _items.Where (s => s.Coordinate.IsValid);
						if (itemsWithValidCoordinates.Count () > 0) {
							var minlat = itemsWithValidCoordinates.Min (s => s.Coordinate.Latitude);
							var maxlat = itemsWithValidCoordinates.Max (s => s.Coordinate.Latitude);
							var minlon = itemsWithValidCoordinates.Min (s => s.Coordinate.Longitude);
							var maxlon = itemsWithValidCoordinates.Max (s => s.Coordinate.Longitude);
							itemsWithValidCoordinates = null;

							Android.Gms.Maps.CameraUpdate update = null;
							// Several items are fitted into their bounding box with 40 dp padding.
							// For example, items at (10,5) and (20,7) give the box from (10,5) to
							// (20,7).
							if (_items.Count () > 1) {
								var display = Activity.WindowManager.DefaultDisplay;
								var boundsPadding =  (int)Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, 40f, Activity.Resources.DisplayMetrics);
								try {
									update = Android.Gms.Maps.CameraUpdateFactory.NewLatLngBounds(new LatLngBounds(new LatLng(minlat, minlon), new LatLng(maxlat, maxlon)), boundsPadding);
									_map.MoveCamera(update);
								} catch (Exception e) {
									update = Android.Gms.Maps.CameraUpdateFactory.NewLatLngBounds(new LatLngBounds(new LatLng(minlat, minlon), new LatLng(maxlat, maxlon)), display.Width, display.Height, boundsPadding);
									_map.MoveCamera(update);
								}
							} else if (_items.Count () == 1) {
								update = CameraUpdateFactory.NewLatLngZoom (new LatLng (minlat, minlon), (float)AResource.Map.ZoomForSingleItem);
								_map.MoveCamera (update);
							}
							_needToMoveToItems = false;
						}
					}
				}
			}
		}

		void RefreshCurrentBucketLimit ()
		{
			_currentBucketLimit = GetCurrentBucketLimit (_currentWindow);
		}

		void InitMainBucketIfNeeded ()
		{
			// The main bucket is rebuilt when it is missing, when the limit changed, or when the
			// item count differs. For example, 30 items under an unchanged limit of 25 are kept,
			// but a change of limit to 10 refills the bucket from scratch.
			if (_mainBucket == null || _mainBucket.BucketLimit != _currentBucketLimit || _mainBucket.Count != _items.Count()) {
				if (_mainBucket != null) {
					_mainBucket.Clear ();
				}
				// The root bucket spans the whole globe, so every valid item can be added to it.
				_mainBucket = new QTBucket(_currentBucketLimit, new QTBounds (90, 180, -90, -180));
				foreach (var item in _items) {
					_mainBucket.AddPOI(item);
				}
			}
		}

		void RefreshBucketsAndMarkers ()
		{
			// Before the map is ready, no markers are created, though InitMainBucketIfNeeded still
			// keeps the main bucket current.
			if (_mapIsReady) {
				var newBuckets = _mainBucket.BucketsForWindow (_currentWindow);

				// Buckets are compared with Equals. New ones not already shown get a marker, shown
				// ones no longer returned lose theirs, and buckets present in both keep their
				// existing marker.
				var bucketsToAdd = newBuckets.Where (newBucket => ! _buckets.Any (curB => curB.Equals (newBucket)) ).ToList();
				var bucketsToRemove = _buckets.Where (currentBucket => ! newBuckets.Any(newBucket => newBucket.Equals (currentBucket)) ).ToList();

				_buckets.Clear ();
				_buckets.AddRange (newBuckets);

				bucketsToAdd.ToList().ForEach(b => {
					var markerOptions = MarkerOptionsForBucket(b);
					var marker = Map.AddMarker(markerOptions);
					_markerForBucket.Add(b, marker);
					_bucketForMarker.Add(marker.Id, b);
				});

				bucketsToRemove.ForEach(delegate(QTBucket b) {
					if (_markerForBucket.ContainsKey(b)) {
						var marker = _markerForBucket[b];
						marker.Remove();
						_markerForBucket.Remove(b);
						_bucketForMarker.Remove(marker.Id);
					}
				});
			}
		}

		public void RefreshItems (IEnumerable<Geolocalizable> items)
		{
			// The filtered items are stored as a lazy query, which is re-evaluated each time it is
			// enumerated or counted.
			_items = items.Where (i => i.Coordinate.IsValid);
			InitMainBucketIfNeeded ();
			RefreshBucketsAndMarkers();
		}

		public override void OnPause ()
		{
			base.OnPause ();
			if (_map != null) {
				_map.CameraChange -= _map_CameraChange;
			}
		}

		#region implemented abstract members of GoogleMap.OnInfoWindowClickListener

		public void OnInfoWindowClick (Android.Gms.Maps.Model.Marker m)
		{
			// The lookup relies on the marker having been recorded when RefreshBucketsAndMarkers
			// added it.
			var bucket = _bucketForMarker [m.Id];
			OnBucketClick (bucket);
		}

		#endregion

		#region IOnMapReadyCallback implementation

		public void OnMapReady (GoogleMap googleMap)
		{
			// First-time setup runs once; later calls only re-attach the event handlers.
			if (!_mapIsReady) {
				_map = googleMap;
				_mapIsReady = true;
				OnMapIsReady ();

				// The default coordinates give a starting view only while the items have not yet
				// been fitted.
				if (DefaultCoordinates.IsValid && _needToMoveToItems) {
					_map.MoveCamera (CameraUpdateFactory.NewLatLngZoom (new LatLng (DefaultCoordinates.Latitude, DefaultCoordinates.Longitude), DefaultZoom));
				}

				_map.SetOnInfoWindowClickListener (this);
				_map.UseCustomMapTiles (MobileDirectory.AppTilesDirectory, Activity);
			}

			_map.CameraChange += _map_CameraChange;
			_map.MyLocationChange += _map_MyLocationChange;
		}

		#endregion

		public bool ZoomOnUser { get; set; }

		void _map_MyLocationChange (object sender, GoogleMap.MyLocationChangeEventArgs e)
		{
			if (ZoomOnUser) {
				var myLocation = new LatLng (e.Location.Latitude, e.Location.Longitude);
				_map.AnimateCamera (CameraUpdateFactory.NewLatLngZoom (myLocation, 16f));
			}
			// The handler detaches after the first location update, so the zoom to the user
			// happens once per attachment.
			_map.MyLocationChange -= _map_MyLocationChange;
		}

	}
}
