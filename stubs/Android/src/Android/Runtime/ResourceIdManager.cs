// Stand-in for Android.Runtime.ResourceIdManager (Xamarin.Android runtime): gives the libraries' Resource classes
// the app's resource ids. UpdateIdValues copies each static int field of the app's Resource nested classes into
// the non-const static field of the same class and name of every other loaded assembly's Resource class. The app
// is the assembly holding the [Application] class among the loaded ones, or the one the device sets.
using System;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Android.Runtime
{
	public static class ResourceIdManager
	{
		static Assembly _appAssembly;
		static int _state; // 0 not done, 1 running, 2 done

		public static Assembly AppAssembly {
			get {
				return _appAssembly ?? (_appAssembly = AppDomain.CurrentDomain.GetAssemblies ()
					.FirstOrDefault (a => !a.IsDynamic && HasApplication (a)));
			}
			set {
				_appAssembly = value;
				_state = 0;
			}
		}

		static bool HasApplication (Assembly assembly)
		{
			if (assembly == typeof (ResourceIdManager).Assembly || !assembly.GetReferencedAssemblies ().Any (r => r.Name == typeof (ResourceIdManager).Assembly.GetName ().Name))
				return false;
			try {
				return assembly.GetTypes ().Any (t => t.IsSubclassOf (typeof (global::Android.App.Application)) && t.IsDefined (typeof (global::Android.App.ApplicationAttribute), false));
			} catch (ReflectionTypeLoadException) {
				return false;
			}
		}

		public static void UpdateIdValues ()
		{
			var app = AppAssembly;
			if (app == null || Interlocked.CompareExchange (ref _state, 1, 0) != 0)
				return;
			try {
				var appResource = app.GetTypes ().FirstOrDefault (t => t.Name == "Resource" && !t.IsNested);
				if (appResource != null) {
					foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies ().Where (a => a != app && !a.IsDynamic))
						Copy (appResource, assembly);
				}
				_state = 2;
			} catch {
				_state = 0;
				throw;
			}
		}

		static void Copy (Type appResource, Assembly assembly)
		{
			if (!assembly.GetReferencedAssemblies ().Any (r => r.Name == typeof (ResourceIdManager).Assembly.GetName ().Name))
				return;
			Type[] types;
			try {
				types = assembly.GetTypes ();
			} catch (ReflectionTypeLoadException) {
				return;
			}
			foreach (var resource in types.Where (t => t.Name == "Resource" && !t.IsNested)) {
				foreach (var nested in resource.GetNestedTypes ()) {
					var appNested = appResource.GetNestedType (nested.Name);
					if (appNested == null)
						continue;
					foreach (var field in nested.GetFields (BindingFlags.Public | BindingFlags.Static)) {
						if (field.IsLiteral || field.IsInitOnly || field.FieldType != typeof (int))
							continue;
						var appField = appNested.GetField (field.Name, BindingFlags.Public | BindingFlags.Static);
						if (appField != null && appField.FieldType == typeof (int))
							field.SetValue (null, appField.GetValue (null));
					}
				}
			}
		}
	}
}
