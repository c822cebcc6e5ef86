// Stand-in for Android.Content.Res.Resources (Android host): the screen's metrics and the app's resource ids,
// looked up by name in the app's generated Resource classes (nested classes Drawable, Raw, ... of int fields).
using System;
using System.Linq;
using System.Reflection;
using Android.Util;

namespace Android.Content.Res
{
	public class Resources : Java.Lang.Object
	{
		readonly Type[] _resourceClasses;

		public Resources (DisplayMetrics metrics, params Type[] resourceClasses)
		{
			DisplayMetrics = metrics;
			_resourceClasses = resourceClasses;
		}

		public DisplayMetrics DisplayMetrics { get; private set; }

		public int GetIdentifier (string name, string defType, string defPackage)
		{
			var field = _resourceClasses
				.Select (c => c.GetNestedType (defType, BindingFlags.Public | BindingFlags.IgnoreCase))
				.Where (t => t != null)
				.Select (t => t.GetField (name, BindingFlags.Public | BindingFlags.Static))
				.FirstOrDefault (f => f != null && f.FieldType == typeof (int));
			return field == null ? 0 : (int)field.GetValue (null);
		}
	}
}
