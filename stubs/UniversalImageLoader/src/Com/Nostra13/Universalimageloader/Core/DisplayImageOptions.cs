// Stand-in for Com.Nostra13.Universalimageloader.Core.DisplayImageOptions (Universal Image Loader): how an
// image is shown: the images for an empty URI and for a failure, and whether it is cached in memory and
// on disc, and the bitmap format.
using Android.Graphics;

namespace Com.Nostra13.Universalimageloader.Core
{
	public class DisplayImageOptions : Java.Lang.Object
	{
		DisplayImageOptions ()
		{
		}

		public int ImageForEmptyUri { get; private set; }
		public int ImageOnFail { get; private set; }
		public bool IsCacheInMemory { get; private set; }
		public bool IsCacheOnDisc { get; private set; }
		public bool IsConsiderExifParams { get; private set; }
		public Bitmap.Config DecodingConfig { get; private set; }

		public class Builder : Java.Lang.Object
		{
			readonly DisplayImageOptions _options = new DisplayImageOptions ();

			public Builder ShowImageForEmptyUri (int imageRes)
			{
				_options.ImageForEmptyUri = imageRes;
				return this;
			}

			public Builder ShowImageOnFail (int imageRes)
			{
				_options.ImageOnFail = imageRes;
				return this;
			}

			public Builder CacheInMemory (bool cacheInMemory)
			{
				_options.IsCacheInMemory = cacheInMemory;
				return this;
			}

			public Builder CacheOnDisc (bool cacheOnDisc)
			{
				_options.IsCacheOnDisc = cacheOnDisc;
				return this;
			}

			public Builder ConsiderExifParams (bool considerExifParams)
			{
				_options.IsConsiderExifParams = considerExifParams;
				return this;
			}

			public Builder BitmapConfig (Bitmap.Config bitmapConfig)
			{
				_options.DecodingConfig = bitmapConfig;
				return this;
			}

			public DisplayImageOptions Build ()
			{
				return _options;
			}
		}
	}
}
