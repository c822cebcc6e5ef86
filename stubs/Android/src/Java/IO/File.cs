// Stand-in for Java.IO.File (Android host): a path on the device's disk.
namespace Java.IO
{
	public class File : Java.Lang.Object
	{
		public File (string path)
		{
			AbsolutePath = System.IO.Path.GetFullPath (path);
		}

		public string AbsolutePath { get; private set; }
	}
}
