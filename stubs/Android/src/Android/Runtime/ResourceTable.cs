// Stand-in hook of the Android host (no Android type of this name): the app's compiled resources, read from the
// loaded assemblies: ids from their generated `Resource` classes (nested Layout, Id, String ... of int fields),
// files from their embedded `Resources/<folder>/<file>` (manifest names ending in `.Resources.<folder>.<file>`),
// strings from the embedded `values/strings.xml`. The app's assembly (ResourceIdManager.AppAssembly) wins over
// the libraries, as Android merges an app's resources over its libraries'. Android.Resource is the framework's.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Runtime
{
	public static class ResourceTable
	{
		static readonly Dictionary<string, string> _classNames = new Dictionary<string, string> {
			{ "anim", "Animation" }, { "attr", "Attribute" }, { "bool", "Boolean" }, { "dimen", "Dimension" },
		};

		// The nested class of the Resource classes that holds a resource type ("layout" -> Layout).
		static string ClassName (string type)
		{
			string name;
			return _classNames.TryGetValue (type, out name) ? name : char.ToUpperInvariant (type [0]) + type.Substring (1);
		}

		static readonly ConcurrentDictionary<Assembly, Type> _resourceClasses = new ConcurrentDictionary<Assembly, Type> ();

		// The loaded assemblies that can hold resources (this one and those built against it), the app's first.
		public static IEnumerable<Assembly> Assemblies {
			get {
				var app = ResourceIdManager.AppAssembly;
				var android = typeof (ResourceTable).Assembly.GetName ().Name;
				var all = AppDomain.CurrentDomain.GetAssemblies ().Where (a => a != app && !a.IsDynamic
					&& (a == typeof (ResourceTable).Assembly || a.GetReferencedAssemblies ().Any (r => r.Name == android)));
				return app == null ? all : new[] { app }.Concat (all);
			}
		}

		// The types of an assembly that load (all of them, unless one needs a missing assembly).
		internal static IEnumerable<Type> Types (Assembly assembly)
		{
			try {
				return assembly.GetTypes ();
			} catch (ReflectionTypeLoadException e) {
				return e.Types.Where (t => t != null);
			}
		}

		static Type ResourceClass (Assembly assembly)
		{
			return _resourceClasses.GetOrAdd (assembly, a => {
				if (a == typeof (ResourceTable).Assembly)
					return typeof (global::Android.Resource);
				return Types (a).FirstOrDefault (t => t.Name == "Resource" && !t.IsNested && t.GetNestedTypes ().Length > 0);
			});
		}

		static IEnumerable<FieldInfo> Fields (Assembly assembly, string type)
		{
			var resource = ResourceClass (assembly);
			var nested = resource == null ? null : resource.GetNestedType (ClassName (type), BindingFlags.Public | BindingFlags.IgnoreCase);
			return nested == null ? Enumerable.Empty<FieldInfo> () : nested.GetFields (BindingFlags.Public | BindingFlags.Static).Where (f => f.FieldType == typeof (int));
		}

		// The name of a resource id of a type ("layout", "id", "string" ...), or null.
		public static string GetName (string type, int id)
		{
			if (id == 0)
				return null;
			return Assemblies.SelectMany (a => Fields (a, type)).Where (f => (int)f.GetValue (null) == id).Select (f => f.Name).FirstOrDefault ();
		}

		// The id of a named resource: "android:" names are the framework's; otherwise the given assembly's
		// value first (a layout's ids come from its own part), then the app's and the others'. 0 if none.
		public static int GetId (string type, string name, Assembly preferred = null)
		{
			if (name.StartsWith ("android:", StringComparison.Ordinal))
				return GetId (type, name.Substring (8), typeof (ResourceTable).Assembly);
			var assemblies = preferred == typeof (ResourceTable).Assembly ? new[] { preferred }
				: preferred == null ? Assemblies : new[] { preferred }.Concat (Assemblies);
			var field = assemblies.SelectMany (a => Fields (a, type)).FirstOrDefault (f => f.Name == name);
			return field == null ? 0 : (int)field.GetValue (null);
		}

		// The names of an assembly's embedded files (none for one that cannot list them).
		static string[] ResourceNames (Assembly assembly)
		{
			try {
				return assembly.GetManifestResourceNames ();
			} catch (NotSupportedException) {
				return new string[0];
			}
		}

		// The embedded file Resources/<folder>/<fileName> and the assembly holding it, or null.
		public static Stream Open (string folder, string fileName, out Assembly assembly)
		{
			var suffix = ".Resources." + folder + "." + fileName;
			foreach (var a in Assemblies) {
				var found = ResourceNames (a).FirstOrDefault (n => n.EndsWith (suffix, StringComparison.Ordinal));
				if (found != null) {
					assembly = a;
					return a.GetManifestResourceStream (found);
				}
			}
			assembly = null;
			return null;
		}

		// The embedded file of a resource id, whatever its extension (drawable/logo.png for a Drawable id).
		public static Stream Open (string type, int id, out Assembly assembly)
		{
			assembly = null;
			var name = GetName (type, id);
			if (name == null)
				return null;
			foreach (var extension in new[] { ".xml", ".png", ".jpg", ".gif", ".mp3", ".wav", ".ogg", ".ttf", "" }) {
				var stream = Open (type, name + extension, out assembly);
				if (stream != null)
					return stream;
			}
			return null;
		}

		// A value from the values/*.xml files, the app's first: GetValue ("string", "app_name"), GetValue ("dimen", ...).
		public static string GetValue (string element, string name)
		{
			foreach (var a in Assemblies) {
				foreach (var resource in ResourceNames (a).Where (n => n.Contains (".Resources.values.") && n.EndsWith (".xml", StringComparison.Ordinal))) {
					using (var stream = a.GetManifestResourceStream (resource)) {
						var value = XDocument.Load (stream).Root.Elements (element).FirstOrDefault (e => (string)e.Attribute ("name") == name);
						if (value != null)
							return value.Value;
					}
				}
			}
			return null;
		}

		public static string GetString (string name)
		{
			return GetValue ("string", name);
		}
	}
}
