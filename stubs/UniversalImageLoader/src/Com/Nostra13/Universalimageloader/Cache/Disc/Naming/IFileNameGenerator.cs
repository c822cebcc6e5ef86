// Stand-in for Com.Nostra13.Universalimageloader.Cache.Disc.Naming.IFileNameGenerator (Universal Image
// Loader): names the disc cache file of an image URI.
namespace Com.Nostra13.Universalimageloader.Cache.Disc.Naming
{
	public interface IFileNameGenerator
	{
		string Generate (string imageUri);
	}
}
