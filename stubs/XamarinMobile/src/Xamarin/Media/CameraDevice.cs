// Stand-in for Xamarin.Media.CameraDevice (Xamarin.Mobile): which camera takes the photo.
namespace Xamarin.Media
{
	public enum CameraDevice
	{
		Rear,
		Front
	}
}
