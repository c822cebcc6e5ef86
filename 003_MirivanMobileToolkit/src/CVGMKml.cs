/*
 * Loads a KML document from assets, from a file path or from an already parsed KmlFile, and turns
 * its line-string placemarks into Google Maps polyline options. Overlays flattens the element tree
 * once and maps each placemark through PolylineOptionsFromPlacemark. It drops the placemarks that
 * are not lines and caches the resulting array for later calls. Styles are resolved against the
 * whole file so that shared styles apply. Colour and width come from the line style, otherwise the
 * map's default colour and a base width of 4.
 */
using Android.Gms.Maps;
using Android.Util;
using Android.Content.Res;
using System.IO;
using Android.Content;
using SharpKml.Dom;
using System.Linq;
using System.Collections.Generic;
using Android.Gms.Maps.Model;
using SharpKml.Engine;
using Android.Graphics;

namespace Mirivan.Mobile.Toolkit
{
	public class CVGMKml
	{
		const float DEFAULT_LINE_WIDTH = 4;

		KmlFile _kmlFile;
		string _path;
		Kml _kml;
		PolylineOptions[] _overlays;

        public static CVGMKml FromKmlFile(KmlFile kmlFile)
        {
            return new CVGMKml(kmlFile);
        }

		public static CVGMKml FromAssets(string path, AssetManager assets)
		{
			return new CVGMKml(path, assets);
		}

		public static CVGMKml FromFile(string path)
		{
			return new CVGMKml(path);
		}

		CVGMKml(string path, AssetManager assets)
		{
			_path = path;

			// The asset stream is closed as soon as the KML has been parsed.
			using (Stream stream = assets.Open(path))
			{
				_kmlFile = KmlFile.Load(stream);
				_kml = _kmlFile.Root as Kml;
			}
		}

		CVGMKml(string filePath)
		{
			_path = filePath;

			// FileMode.Open throws if the file does not exist.
			using (Stream stream = new FileStream(filePath, FileMode.Open))
			{
				_kmlFile = KmlFile.Load(stream);
				_kml = _kmlFile.Root as Kml;
			}
		}

        CVGMKml(KmlFile kmlFile)
        {
            _kmlFile = kmlFile;

            _kml = _kmlFile.Root as Kml;
        }

		public PolylineOptions[] Overlays
		{
			get
			{
				if (_overlays == null)
				{
					IEnumerable<Placemark> placemarks = _kml.Flatten()
						.OfType<Placemark>();

					_overlays = placemarks.Select(p=>this.PolylineOptionsFromPlacemark(p))
						.Where(o=>o != null).ToArray();
				}

				return _overlays;
			}
		}

		PolylineOptions PolylineOptionsFromPlacemark(Placemark placemark)
		{
			PolylineOptions p = null;

			if(placemark != null && placemark.Geometry != null && placemark.Geometry is LineString)
			{
				p = new PolylineOptions();

				// The style is resolved for the normal state only; highlight styles are ignored.
				var style = placemark.CreateResolvedStyle(this._kmlFile, StyleState.Normal);

				var geometry = placemark.Geometry as LineString;
				if (geometry.Coordinates != null)
				{
					geometry.Coordinates.ForEach(coors=>
						{
							p.Add(new LatLng(coors.Latitude, coors.Longitude));
						});
				}

				if (style != null && style.Line != null)
				{
					if (style.Line.Color != null)
					{
						var col = style.Line.Color.Value;

						// The KML colour components are cast to int for Color.Argb, which takes
						// alpha first.
						p.InvokeColor(Color.Argb((int)col.Alpha, (int)col.Red, (int)col.Green, (int)col.Blue));
					}
				}

				float lineWidth = DEFAULT_LINE_WIDTH;
				if (style != null && style.Line != null)
				{
					if (style.Line.Width != null)
					{
						lineWidth = (float)style.Line.Width.Value;
					}
				}

                // The rendered width is three times the style width: the default 4 becomes 12, and
                // a style width of 2 becomes 6.
                p.InvokeWidth(lineWidth*3);
			}

			return p;
		}
	}
}
