// Stand-in for Android.Runtime.JavaArray<T> (Xamarin.Android runtime): a Java array, as an object.
namespace Android.Runtime
{
	public sealed class JavaArray<T> : Java.Lang.Object
	{
		public JavaArray (T[] items)
		{
			Items = items;
		}

		public T[] Items { get; private set; }
	}
}
