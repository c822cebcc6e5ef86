// Stand-in for Com.Nostra13.Universalimageloader.Cache.Memory.Impl.WeakMemoryCache (Universal Image
// Loader): keeps decoded images only as long as something else holds them.
using System;
using System.Collections.Generic;
using Android.Graphics;

namespace Com.Nostra13.Universalimageloader.Cache.Memory.Impl
{
	public class WeakMemoryCache : Java.Lang.Object, IMemoryCacheAware
	{
		readonly Dictionary<string, WeakReference<Bitmap>> _bitmaps = new Dictionary<string, WeakReference<Bitmap>> ();

		public Bitmap Get (string key)
		{
			Bitmap bitmap;
			lock (_bitmaps)
				return _bitmaps.TryGetValue (key, out var reference) && reference.TryGetTarget (out bitmap) ? bitmap : null;
		}

		public bool Put (string key, Bitmap value)
		{
			lock (_bitmaps)
				_bitmaps [key] = new WeakReference<Bitmap> (value);
			return true;
		}

		public void Clear ()
		{
			lock (_bitmaps)
				_bitmaps.Clear ();
		}
	}
}
