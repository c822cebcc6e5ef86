// Stand-in for SharpKml.Engine.KmlFile (SharpKml): a parsed KML document: its elements, with placemarks,
// line strings, styles, line styles and style maps read (any KML namespace), and its styles by id.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SharpKml.Base;
using SharpKml.Dom;

namespace SharpKml.Engine
{
	public class KmlFile
	{
		readonly Dictionary<string, StyleSelector> _styles = new Dictionary<string, StyleSelector> ();

		KmlFile ()
		{
		}

		public Element Root { get; private set; }

		public static KmlFile Load (Stream input)
		{
			var file = new KmlFile ();
			file.Root = file.Read (XDocument.Load (input).Root);
			return file;
		}

		internal StyleSelector FindStyle (string id)
		{
			StyleSelector style;
			return _styles.TryGetValue (id, out style) ? style : null;
		}

		Element Read (XElement xml)
		{
			Element element;
			switch (xml.Name.LocalName) {
			case "kml":
				element = new Kml ();
				break;
			case "Placemark":
				element = new Placemark { StyleUrl = Text (xml, "styleUrl") };
				break;
			case "LineString":
				var coordinates = new CoordinateCollection ();
				foreach (var tuple in (Text (xml, "coordinates") ?? "").Split ((char[])null, StringSplitOptions.RemoveEmptyEntries)) {
					var lonLat = tuple.Split (',');
					// Only longitude and latitude are kept, and any third value in the tuple is
					// dropped. SharpKml's Vector also carries that altitude.
					coordinates.Add (new Vector (Number (lonLat [1]), Number (lonLat [0])));
				}
				element = new LineString { Coordinates = coordinates };
				break;
			case "Style":
				element = new Style ();
				break;
			case "LineStyle":
				var color = Text (xml, "color");
				var width = Text (xml, "width");
				element = new LineStyle {
					Color = color == null ? (Color32?)null : Color32.Parse (color),
					Width = width == null ? (double?)null : Number (width)
				};
				break;
			case "StyleMap":
				var map = new StyleMapCollection ();
				foreach (var pair in xml.Elements ().Where (e => e.Name.LocalName == "Pair"))
					map.StyleUrls [Text (pair, "key") == "highlight" ? StyleState.Highlight : StyleState.Normal] = Text (pair, "styleUrl");
				element = map;
				break;
			default:
				// Plain data elements (name, description, ...) are not read; containers keep their children.
				if (!xml.HasElements)
					return null;
				element = new Element ();
				break;
			}

			var selector = element as StyleSelector;
			if (selector != null && xml.Attribute ("id") != null)
				_styles [selector.Id = (string)xml.Attribute ("id")] = selector;

			foreach (var child in xml.Elements ().Select (Read).Where (c => c != null)) {
				element.AddChild (child);
				if (element is Placemark && child is Geometry)
					((Placemark)element).Geometry = (Geometry)child;
				else if (element is Feature && child is Style)
					((Feature)element).InlineStyle = (Style)child;
				else if (element is Style && child is LineStyle)
					((Style)element).Line = (LineStyle)child;
			}
			return element;
		}

		static string Text (XElement xml, string name)
		{
			var child = xml.Elements ().FirstOrDefault (e => e.Name.LocalName == name);
			return child == null ? null : child.Value.Trim ();
		}

		static double Number (string text)
		{
			return double.Parse (text, CultureInfo.InvariantCulture);
		}
	}
}
