/*
 * Callback contract for a camera preview to report a picture taken, a picture saved to a path, and
 * best-size changes.
 */
namespace Mirivan.Mobile.eCommunity
{
    public interface CameraPreviewDelegate
    {
        void OnPictureTaken(Android.Hardware.CameraFacing facing);

        void OnPictureSaved(string imagePath, Android.Hardware.CameraFacing facing);

        void OnBestSizeChanged(int width, int height);
    }
}
