// Stand-in for Xamarin.Media.MediaPicker (Xamarin.Mobile): asks for a photo, from the camera (stored under
// the external Pictures folder, in the options' directory and name) or from the gallery. The device answers
// the request waiting: it writes the photo at PendingPhotoPath (camera) or names a picked file, then calls
// DeliverPhoto.
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Content;

namespace Xamarin.Media
{
	public class MediaPicker
	{
		static readonly object _lock = new object ();
		static TaskCompletionSource<MediaFile> _request;

		readonly Context _context;

		public MediaPicker (Context context)
		{
			_context = context;
		}

		public static bool IsWaiting {
			get { lock (_lock) return _request != null; }
		}

		// Where the camera is to write the photo asked for; null for a gallery pick.
		public static string PendingPhotoPath { get; private set; }

		public Task<MediaFile> PickPhotoAsync ()
		{
			return Request (null);
		}

		public Task<MediaFile> TakePhotoAsync (StoreCameraMediaOptions options)
		{
			var dir = Path.Combine (_context.GetExternalFilesDir ("Pictures").AbsolutePath, options.Directory ?? "");
			Directory.CreateDirectory (dir);
			return Request (Path.Combine (dir, options.Name ?? "IMG_" + DateTime.Now.ToString ("yyyyMMdd_HHmmss") + ".jpg"));
		}

		static Task<MediaFile> Request (string photoPath)
		{
			var request = new TaskCompletionSource<MediaFile> (TaskCreationOptions.RunContinuationsAsynchronously);
			TaskCompletionSource<MediaFile> previous;
			lock (_lock) {
				previous = _request;
				_request = request;
				PendingPhotoPath = photoPath;
			}
			if (previous != null)
				previous.TrySetCanceled ();
			return request.Task;
		}

		public static void DeliverPhoto (string path)
		{
			TaskCompletionSource<MediaFile> request;
			lock (_lock) {
				request = _request;
				_request = null;
				PendingPhotoPath = null;
			}
			if (request != null)
				request.TrySetResult (new MediaFile (path));
		}
	}
}
