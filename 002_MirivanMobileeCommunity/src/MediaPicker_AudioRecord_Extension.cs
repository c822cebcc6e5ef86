/*
 * Records audio by starting SoundPickerActivity and returning a Task that the activity's static
 * SoundPicked event completes. The Task faults on error, is cancelled on cancel, and otherwise
 * holds a CVMediaFile for the picked file.
 */
using System;
using Android.Content;
using System.Threading.Tasks;
using Xamarin.Media;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public static class MediaPicker_AudioRecord_Extension
	{
		public static Task<CVMediaFile> RecordAudioAsync (this MediaPicker self, AudioRecordMediaOptions options = null)
		{
			if (options == null)
				options = AudioRecordMediaOptions.Default;
			
			var intent = new Intent(AndroidContext.SharedContext, typeof(SoundPickerActivity));
			AndroidContext.SharedContext.StartActivity(intent);

			var completionSource = new TaskCompletionSource<CVMediaFile>();

			// The handler is declared as null first so the lambda can refer to itself when it
			// unsubscribes.
			EventHandler<SoundPickedEventArgs> handler = null;
			handler = (sender, args) =>
			{
				// Unsubscribing on the first call means later SoundPicked events cannot complete
				// this task a second time.
				SoundPickerActivity.SoundPicked -= handler;

				if (args.Error != null)
				{
					completionSource.SetException(args.Error);
				}
				else if (args.Canceled)
				{
					completionSource.SetCanceled();
				}
				else
				{
					completionSource.SetResult(new CVMediaFile(args.FileName));
				}
			};

			SoundPickerActivity.SoundPicked += handler;

			return completionSource.Task;
		}
	}
}
