// Stand-in for Com.Nostra13.Universalimageloader.Cache.Disc.IDiscCacheAware (Universal Image Loader): a disc
// cache, giving the file where an image URI is kept.
using Java.IO;

namespace Com.Nostra13.Universalimageloader.Cache.Disc
{
	public interface IDiscCacheAware
	{
		File Get (string key);
	}
}
