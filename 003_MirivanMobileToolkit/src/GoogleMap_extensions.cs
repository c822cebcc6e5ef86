/*
 * Adds KML line overlays, camera fitting and file-based tile overlays to a GoogleMap. The KML
 * loaders build a CVGMKml and add each of its polylines at z-index 2, above the custom tile
 * overlay at z-index 1. The camera helpers reduce the points to a bounding box and fit it with 40
 * dp of padding, or zoom to a single point.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Java.Lang;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Java.IO;
using Android.Util;
using Android.Content;
using Android.Content.Res;

namespace Mirivan.Mobile.Toolkit
{
	public static class GoogleMap_extensions
	{
		public static List<Polyline> LoadKMLFromAssets(this GoogleMap self, string path, Android.Content.Res.AssetManager assets)
		{
			CVGMKml kml = CVGMKml.FromAssets (path, assets);

			return self.AddOverlaysFromKml (kml);
		}

		public static List<Polyline> LoadKMLFile(this GoogleMap self, SharpKml.Engine.KmlFile kmlFile)
		{
			CVGMKml kml = CVGMKml.FromKmlFile (kmlFile);

			return self.AddOverlaysFromKml (kml);
		}

		static List<Polyline> AddOverlaysFromKml(this GoogleMap self, CVGMKml kml)
		{
			var polylines = new List<Polyline> ();

			// GoogleMap calls must run on the UI thread, so the polylines are added through the
			// shared dispatcher.
			CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {

				kml.Overlays.ForEach(o=>{
					o.InvokeZIndex(2);
					polylines.Add(self.AddPolyline(o));
				});
			});

			return polylines;
		}

		public static void MoveCameraToPolylines(this GoogleMap self, IEnumerable<Polyline> polylines, Android.Content.Context context, bool animated = true)
		{
			// The points of all polylines are merged so the camera frames every line together.
			if(polylines.Count() > 0)
			{
				var positions = polylines.SelectMany(p=>p.Points);

				MoveCameraToMarkers(self, positions, context, animated);
			}
		}

		public static void MoveCameraToMarkers(this GoogleMap self, IEnumerable<LatLng> markers, Android.Content.Context context, bool animated = true)
		{
			if (markers.Count() > 0)
			{
				// The extremes are taken per axis, e.g. points (1,5) and (3,2) give bounds from
				// (1,2) to (3,5).
				var minLat = markers.Min(s=>s.Latitude);
				var maxLat = markers.Max(s=>s.Latitude);
				var minLon = markers.Min(s=>s.Longitude);
				var maxLon = markers.Max(s=>s.Longitude);

				CameraUpdate cameraUpdate = null;

				// 40 dp converted to pixels for this screen, e.g. 80 px at a density of 2.
				var padding = (int)TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, (float)40, context.Resources.DisplayMetrics);

				if (markers.Count() > 1)
				{
					cameraUpdate = CameraUpdateFactory.NewLatLngBounds(
						new LatLngBounds(new LatLng(minLat, minLon), new LatLng(maxLat, maxLon)), 
						padding);
				}
				else if(markers.Count() == 1)
				{
					// A single marker has no extent to fit, so it is centred at street level (zoom 15).
					cameraUpdate = CameraUpdateFactory.NewLatLngZoom(
						new LatLng(minLat, minLon), 
						15); 
				}

				// Animated by default; passing false jumps to the target at once.
				if(animated)
				{
					self.AnimateCamera(cameraUpdate);
				}
				else
				{
					self.MoveCamera(cameraUpdate);
				}
			}
		}

		/// <summary>
		/// Converts each IGeolocalizable to a LatLng and delegates to the LatLng overload.
		/// </summary>
		public static void MoveCameraToMarkers(this GoogleMap self, IEnumerable<IGeolocalizable> markers, Android.Content.Context context, bool animated = true)
		{
			if (markers.Count() > 0)
			{
				self.MoveCameraToMarkers (markers.Select (m => new LatLng (m.Latitude, m.Longitude)), context, animated);
			}
		}

		public static TileOverlay UseCustomMapTiles(this GoogleMap self, string dirPath, Android.Content.Context context)
		{
			var tileOverlayOpts = new TileOverlayOptions ();

			tileOverlayOpts.InvokeTileProvider (new FileTileProvider (context, dirPath));
			// Fade-in is off so that stored tiles appear immediately.
			tileOverlayOpts.InvokeFadeIn (false);
			tileOverlayOpts.InvokeZIndex (1);

			return self.AddTileOverlay (tileOverlayOpts);
		}
	}
}
