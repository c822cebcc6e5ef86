// Stand-in for Xamarin.Media.StoreCameraMediaOptions (Xamarin.Mobile): the camera to use and the folder and
// name the photo is stored under.
namespace Xamarin.Media
{
	public class StoreCameraMediaOptions
	{
		public CameraDevice DefaultCamera { get; set; }
		public string Directory { get; set; }
		public string Name { get; set; }
	}
}
