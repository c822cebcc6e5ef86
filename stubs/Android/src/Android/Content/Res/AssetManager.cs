// Stand-in for Android.Content.Res.AssetManager (Android host): the app's Assets/ folder, read
// from a directory on disk.
using System.IO;
using System.Linq;

namespace Android.Content.Res
{
	public class AssetManager
	{
		readonly string _root;

		public AssetManager (string root)
		{
			_root = root;
		}

		public string[] List (string path)
		{
			var dir = Path.Combine (_root, path);
			if (!Directory.Exists (dir))
				return new string[0];
			return Directory.GetFileSystemEntries (dir).Select (Path.GetFileName).OrderBy (n => n).ToArray ();
		}

		public Stream Open (string fileName)
		{
			return File.OpenRead (Path.Combine (_root, fileName));
		}
	}
}
