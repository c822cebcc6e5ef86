// Stand-in for Com.Nostra13.Universalimageloader.Cache.Disc.Impl.UnlimitedDiscCache (Universal Image
// Loader): a disc cache in one folder, each image in the file its name generator names.
using Com.Nostra13.Universalimageloader.Cache.Disc.Naming;
using Java.IO;

namespace Com.Nostra13.Universalimageloader.Cache.Disc.Impl
{
	public class UnlimitedDiscCache : Java.Lang.Object, IDiscCacheAware
	{
		readonly File _cacheDir;
		readonly IFileNameGenerator _fileNameGenerator;

		public UnlimitedDiscCache (File cacheDir, IFileNameGenerator fileNameGenerator)
		{
			_cacheDir = cacheDir;
			_fileNameGenerator = fileNameGenerator;
		}

		public virtual File Get (string p0)
		{
			return new File (System.IO.Path.Combine (_cacheDir.AbsolutePath, _fileNameGenerator.Generate (p0)));
		}
	}
}
