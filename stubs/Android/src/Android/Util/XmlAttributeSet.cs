// Stand-in hook of the Android host (Android makes these from compiled XML): the attributes of one element of a
// layout file, as LayoutInflater hands them to a view's (Context, IAttributeSet) constructor. Get reads an
// android: attribute by local name; resource references (@+id/x, @id/x, @android:id/x, @string/x) resolve through
// the Resource classes, the layout's own assembly first.
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Runtime;

namespace Android.Util
{
	public class XmlAttributeSet : Java.Lang.Object, IAttributeSet
	{
		public const string AndroidNamespace = "http://schemas.android.com/apk/res/android";

		readonly XAttribute[] _attributes;

		public XmlAttributeSet (XElement element, Assembly assembly)
		{
			_attributes = element.Attributes ().Where (a => !a.IsNamespaceDeclaration).ToArray ();
			Assembly = assembly;
		}

		// The assembly whose layout the element comes from.
		public Assembly Assembly { get; private set; }

		public int AttributeCount {
			get { return _attributes.Length; }
		}

		public string GetAttributeName (int index)
		{
			return _attributes [index].Name.LocalName;
		}

		public string GetAttributeValue (int index)
		{
			return _attributes [index].Value;
		}

		public string GetAttributeValue (string namespaceUri, string name)
		{
			var attribute = _attributes.FirstOrDefault (a => a.Name.LocalName == name && (namespaceUri == null || a.Name.NamespaceName == namespaceUri));
			return attribute == null ? null : attribute.Value;
		}

		public string Get (string name)
		{
			return GetAttributeValue (AndroidNamespace, name);
		}

		// The id of a reference attribute such as android:id="@+id/name" (0 when absent).
		public int GetResourceId (string name, string type)
		{
			var value = Get (name);
			if (value == null || !value.StartsWith ("@"))
				return 0;
			var reference = value.TrimStart ('@', '+');
			var slash = reference.IndexOf ('/');
			var android = reference.StartsWith ("android:");
			return ResourceTable.GetId (type, (android ? "android:" : "") + reference.Substring (slash + 1), Assembly);
		}

		// A text attribute, with @string/name references resolved.
		public string GetText (string name)
		{
			var value = Get (name);
			if (value != null && value.StartsWith ("@string/"))
				return ResourceTable.GetString (value.Substring (8)) ?? value;
			return value;
		}

		// A dimension attribute in pixels: match_parent/fill_parent -1, wrap_content -2, px, dp/dip, sp.
		public int? GetDimension (string name, DisplayMetrics metrics)
		{
			var value = Get (name);
			switch (value) {
			case null: return null;
			case "match_parent":
			case "fill_parent": return -1;
			case "wrap_content": return -2;
			}
			var number = new string (value.TakeWhile (c => char.IsDigit (c) || c == '.' || c == '-').ToArray ());
			float amount;
			if (!float.TryParse (number, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out amount))
				return null;
			var unit = value.Substring (number.Length);
			return (int)(unit == "px" || unit == "" ? amount : amount * metrics.Density + 0.5f);
		}
	}
}
