// Stand-in for Java.Lang.Object (Android host): the base of the Java-side objects. Like Xamarin it converts
// to and from the .NET primitives (an int becomes a Java.Lang.Integer, a string a Java.Lang.String) and from
// arrays of objects.
using System;
using Android.Runtime;

namespace Java.Lang
{
	public class Object : IJavaObject, IDisposable
	{
		static long _nextHandle;

		public Object ()
		{
			Handle = new IntPtr (System.Threading.Interlocked.Increment (ref _nextHandle));
		}

		public Object (IntPtr handle, JniHandleOwnership transfer)
		{
			Handle = handle;
		}

		public IntPtr Handle { get; private set; }

		public void Dispose ()
		{
			Dispose (true);
			GC.SuppressFinalize (this);
		}

		protected virtual void Dispose (bool disposing)
		{
		}

		public static implicit operator Object (int value)
		{
			return new Integer (value);
		}

		public static implicit operator Object (string value)
		{
			return value == null ? null : new String (value);
		}

		public static implicit operator Object (Object[] value)
		{
			return value == null ? null : new JavaArray<Object> (value);
		}

		public static explicit operator int (Object value)
		{
			return ((Integer)value).IntValue ();
		}

		public static explicit operator string (Object value)
		{
			return value == null ? null : value.ToString ();
		}
	}
}
