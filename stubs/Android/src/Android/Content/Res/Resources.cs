// Stand-in for Android.Content.Res.Resources (Android host): the screen's metrics and configuration and the
// app's resources, looked up in the loaded assemblies' Resource classes and embedded Resources/ files
// (ResourceTable): strings and dimensions from values/*.xml; drawables from drawable/<name>.png (a blank
// placeholder when the art is missing) or drawable/<name>.xml (<animation-list>, <selector>, <shape>), or the
// framework's transparent colour as a ColorDrawable.
// Like Android, an id that names no resource throws NotFoundException.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;

namespace Android.Content.Res
{
	public class Resources : Java.Lang.Object
	{
		public class NotFoundException : Exception
		{
			public NotFoundException (string message) : base (message)
			{
			}
		}

		public Resources (DisplayMetrics metrics)
		{
			DisplayMetrics = metrics;
			Configuration = new Configuration (metrics);
		}

		public DisplayMetrics DisplayMetrics { get; private set; }
		public Configuration Configuration { get; private set; }

		public int GetIdentifier (string name, string defType, string defPackage)
		{
			// "package:type/entry" or "type/entry" names carry their own type and package.
			var colon = name.IndexOf (':');
			if (colon >= 0) {
				defPackage = name.Substring (0, colon);
				name = name.Substring (colon + 1);
			}
			var slash = name.IndexOf ('/');
			if (slash >= 0) {
				defType = name.Substring (0, slash);
				name = name.Substring (slash + 1);
			}
			if (defType == null)
				return 0;
			return ResourceTable.GetId (defType, defPackage == "android" ? "android:" + name : name);
		}

		string Name (string type, int id)
		{
			var name = ResourceTable.GetName (type, id);
			if (name == null)
				throw new NotFoundException ("Resource ID #0x" + id.ToString ("x"));
			return name;
		}

		public string GetString (int id)
		{
			var name = Name ("string", id);
			var value = ResourceTable.GetString (name);
			if (value == null)
				throw new NotFoundException ("String resource ID #0x" + id.ToString ("x") + " (" + name + ")");
			return value;
		}

		public int GetDimensionPixelSize (int id)
		{
			var name = Name ("dimen", id);
			var value = ResourceTable.GetValue ("dimen", name);
			var size = value == null ? null : new XmlAttributeSet (new XElement ("dimen", new XAttribute (XName.Get ("size", XmlAttributeSet.AndroidNamespace), value)), null).GetDimension ("size", DisplayMetrics);
			if (size == null)
				throw new NotFoundException ("Dimension resource ID #0x" + id.ToString ("x") + " (" + name + ")");
			return size.Value;
		}

		public Drawable GetDrawable (int id)
		{
			if (id == Android.Resource.Color.Transparent)
				return new ColorDrawable (Android.Graphics.Color.Transparent) { ResourceId = id };
			var name = Name ("drawable", id);
			Assembly assembly;
			Drawable drawable;
			using (var xml = ResourceTable.Open ("drawable", name + ".xml", out assembly)) {
				if (xml != null) {
					drawable = FromXml (XDocument.Load (xml).Root, assembly);
				} else {
					using (var image = ResourceTable.Open ("drawable", name + ".png", out assembly) ?? ResourceTable.Open ("drawable", name + ".jpg", out assembly))
						drawable = image == null ? new BitmapDrawable () : new BitmapDrawable (this, image);
				}
			}
			drawable.ResourceId = id;
			return drawable;
		}

		Drawable FromXml (XElement root, Assembly assembly)
		{
			var items = root.Elements ().Select (e => new XmlAttributeSet (e, assembly)).ToList ();
			Func<XmlAttributeSet, Drawable> item = a => {
				var id = a.GetResourceId ("drawable", "drawable");
				return id == 0 ? new BitmapDrawable () : GetDrawable (id);
			};
			switch (root.Name.LocalName) {
			case "animation-list":
				var animation = new AnimationDrawable ();
				foreach (var frame in items)
					animation.AddFrame (item (frame), int.Parse (frame.Get ("duration") ?? "0", CultureInfo.InvariantCulture));
				return animation;
			case "selector":
				var states = new StateListDrawable ();
				foreach (var state in items) {
					var set = Enumerable.Range (0, state.AttributeCount).Where (i => state.GetAttributeName (i).StartsWith ("state_"))
						.Select (i => ResourceTable.GetId ("attr", "android:" + Camel (state.GetAttributeName (i))) * (state.GetAttributeValue (i) == "true" ? 1 : -1)).ToArray ();
					states.AddState (set, item (state));
				}
				return states;
			// A <shape> root, which Android inflates as a GradientDrawable, and any root other
			// than the two above give an empty BitmapDrawable here.
			default:
				return new BitmapDrawable ();
			}
		}

		// state_pressed -> StatePressed, the framework's attribute names.
		static string Camel (string name)
		{
			return string.Concat (name.Split ('_').Select (p => p.Length == 0 ? p : char.ToUpperInvariant (p [0]) + p.Substring (1)));
		}
	}
}
