// Stand-in for Xamarin.Media.MediaFile (Xamarin.Mobile): a photo the picker gave back.
namespace Xamarin.Media
{
	public class MediaFile
	{
		public MediaFile (string path)
		{
			Path = path;
		}

		public string Path { get; private set; }
	}
}
