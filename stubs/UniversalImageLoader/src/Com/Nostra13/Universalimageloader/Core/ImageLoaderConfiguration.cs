// Stand-in for Com.Nostra13.Universalimageloader.Core.ImageLoaderConfiguration (Universal Image Loader):
// the caches an image loader uses.
using Android.Content;
using Com.Nostra13.Universalimageloader.Cache.Disc;
using Com.Nostra13.Universalimageloader.Cache.Memory;

namespace Com.Nostra13.Universalimageloader.Core
{
	public class ImageLoaderConfiguration : Java.Lang.Object
	{
		ImageLoaderConfiguration ()
		{
		}

		public Context Context { get; private set; }
		public IDiscCacheAware DiscCache { get; private set; }
		public IMemoryCacheAware MemoryCache { get; private set; }
		public bool DenyCacheImageMultipleSizesInMemory { get; private set; }

		public class Builder : Java.Lang.Object
		{
			readonly ImageLoaderConfiguration _configuration = new ImageLoaderConfiguration ();

			public Builder (Context context)
			{
				_configuration.Context = context;
			}

			public Builder DiscCache (IDiscCacheAware discCache)
			{
				_configuration.DiscCache = discCache;
				return this;
			}

			public Builder MemoryCache (IMemoryCacheAware memoryCache)
			{
				_configuration.MemoryCache = memoryCache;
				return this;
			}

			public Builder DenyCacheImageMultipleSizesInMemory ()
			{
				_configuration.DenyCacheImageMultipleSizesInMemory = true;
				return this;
			}

			public ImageLoaderConfiguration Build ()
			{
				// Unset caches stay null here and the builder's own object is returned; Universal
				// Image Loader's build fills in default caches.
				return _configuration;
			}
		}
	}
}
