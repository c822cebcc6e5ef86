// Stand-in for Android.Hardware.CameraFacing (Android host): which side of the device a camera faces.
namespace Android.Hardware
{
	public enum CameraFacing
	{
		Back = 0,
		Front = 1
	}
}
