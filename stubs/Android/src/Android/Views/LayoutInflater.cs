// Stand-in for Android.Views.LayoutInflater (Android host): builds views from the app's layout XML. A layout id
// is named through the Resource.Layout classes and read from the embedded Resources/layout/<name>.xml (the app's
// first). Elements: framework views by short name (Android.Widget, Android.Views, Android.Webkit), other views by
// full C# type name, `merge` (children go into the root), `include layout="@layout/x"`. Each view is made with
// its (Context, IAttributeSet) constructor, or (Context); the parent makes its layout params from the layout_*
// attributes (the root's, when a root is given).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
	public class LayoutInflater : Java.Lang.Object
	{
		static readonly string[] FrameworkNamespaces = { "Android.Widget.", "Android.Views.", "Android.Webkit." };
		static readonly ConcurrentDictionary<string, Type> _types = new ConcurrentDictionary<string, Type> ();

		public LayoutInflater (Context context)
		{
			Context = context;
		}

		public Context Context { get; private set; }

		public static LayoutInflater From (Context context)
		{
			return new LayoutInflater (context);
		}

		public static LayoutInflater FromContext (Context context)
		{
			return From (context);
		}

		public View Inflate (int resource, ViewGroup root)
		{
			return Inflate (resource, root, root != null);
		}

		public virtual View Inflate (int resource, ViewGroup root, bool attachToRoot)
		{
			Assembly assembly = null;
			var name = ResourceTable.GetName ("layout", resource);
			using (var stream = name == null ? null : ResourceTable.Open ("layout", name + ".xml", out assembly)) {
				if (stream == null)
					throw new Android.Content.Res.Resources.NotFoundException ("Resource ID #0x" + resource.ToString ("x") + (name == null ? "" : " (layout/" + name + ")"));
				return Inflate (XDocument.Load (stream).Root, assembly, root, attachToRoot);
			}
		}

		View Inflate (XElement element, Assembly assembly, ViewGroup root, bool attachToRoot)
		{
			if (element.Name.LocalName == "merge") {
				if (root == null || !attachToRoot)
					throw new InvalidOperationException ("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
				InflateChildren (element, assembly, root);
				return root;
			}
			var attrs = new XmlAttributeSet (element, assembly);
			var view = CreateView (element.Name.LocalName, attrs);
			ViewGroup.LayoutParams lp = null;
			if (root != null) {
				lp = root.GenerateLayoutParams (attrs);
				if (!attachToRoot)
					view.LayoutParameters = lp;
			}
			var group = view as ViewGroup;
			if (group != null)
				InflateChildren (element, assembly, group);
			if (root != null && attachToRoot) {
				root.AddView (view, lp);
				return root;
			}
			return view;
		}

		void InflateChildren (XElement element, Assembly assembly, ViewGroup parent)
		{
			foreach (var child in element.Elements ()) {
				if (child.Name.LocalName == "include") {
					var layout = (string)child.Attribute ("layout");
					// The include element's own attributes are not read here: Android lets its
					// layout_width, layout_height and id override those of the included layout's
					// root, but this inflates the included layout exactly as written.
					Inflate (ResourceTable.GetId ("layout", layout.Substring (layout.IndexOf ('/') + 1), assembly), parent, true);
					continue;
				}
				var attrs = new XmlAttributeSet (child, assembly);
				var view = CreateView (child.Name.LocalName, attrs);
				var lp = parent.GenerateLayoutParams (attrs);
				var group = view as ViewGroup;
				if (group != null)
					InflateChildren (child, assembly, group);
				parent.AddView (view, lp);
			}
		}

		View CreateView (string name, IAttributeSet attrs)
		{
			var type = _types.GetOrAdd (name, FindType);
			if (type == null)
				throw new InflateException ("Binary XML file: Error inflating class " + name);
			var withAttrs = type.GetConstructor (new[] { typeof (Context), typeof (IAttributeSet) });
			try {
				if (withAttrs != null)
					return (View)withAttrs.Invoke (new object[] { Context, attrs });
				// Android needs the (Context, IAttributeSet) constructor and throws
				// InflateException without it; this also accepts a (Context) constructor, so such
				// a view never sees its XML attributes.
				var plain = type.GetConstructor (new[] { typeof (Context) });
				if (plain == null)
					throw new InflateException ("Binary XML file: Error inflating class " + name + ": no (Context, IAttributeSet) constructor");
				return (View)plain.Invoke (new object[] { Context });
			} catch (TargetInvocationException e) {
				throw new InflateException ("Binary XML file: Error inflating class " + name, e.InnerException);
			}
		}

		static Type FindType (string name)
		{
			var android = typeof (LayoutInflater).Assembly;
			if (!name.Contains ("."))
				return FrameworkNamespaces.Select (ns => android.GetType (ns + name)).FirstOrDefault (t => t != null);
			return new[] { android }.Concat (AppDomain.CurrentDomain.GetAssemblies ())
				.Select (a => a.GetType (name)).FirstOrDefault (t => t != null && typeof (View).IsAssignableFrom (t));
		}
	}
}
