// Stand-in for Android.Media.MediaPlayer (Android host): plays one of the app's raw sounds; keeps its
// sound, volume, completion listener and whether it is playing or released. The device has no speaker.
using System;
using Android.Content;

namespace Android.Media
{
	public class MediaPlayer : Java.Lang.Object
	{
		public interface IOnCompletionListener
		{
			void OnCompletion (MediaPlayer mp);
		}

		readonly int _resourceId;
		float _leftVolume = 1f, _rightVolume = 1f;
		IOnCompletionListener _completionListener;
		bool _playing, _released;

		MediaPlayer (int resourceId)
		{
			_resourceId = resourceId;
		}

		// Like Android, gives null when the resource id names no resource (0).
		public static MediaPlayer Create (Context context, int resid)
		{
			return resid == 0 ? null : new MediaPlayer (resid);
		}

		public void SetVolume (float leftVolume, float rightVolume)
		{
			_leftVolume = leftVolume;
			_rightVolume = rightVolume;
		}

		public void SetOnCompletionListener (IOnCompletionListener listener)
		{
			_completionListener = listener;
		}

		public void Start ()
		{
			if (_released)
				throw new InvalidOperationException ("The player was released.");
			_playing = true;
		}

		// Like Android, stopping a released player throws.
		public void Stop ()
		{
			if (_released)
				throw new InvalidOperationException ("The player was released.");
			_playing = false;
		}

		public void Release ()
		{
			_playing = false;
			_released = true;
		}
	}
}
