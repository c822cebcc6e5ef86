// Stand-in for Com.Nostra13.Universalimageloader.Cache.Memory.IMemoryCacheAware (Universal Image Loader):
// the decoded images kept in memory, by URI.
using Android.Graphics;

namespace Com.Nostra13.Universalimageloader.Cache.Memory
{
	public interface IMemoryCacheAware
	{
		Bitmap Get (string key);

		bool Put (string key, Bitmap value);

		void Clear ();
	}
}
