/*
 * Plays bundled raw-resource sounds by name and keeps the latest player so StopSound can stop it.
 */
using Android.Content;
using Android.Media;
using System;
using System.IO;
using Mirivan.Mobile.eCommunity;

namespace Mirivan.Mobile.Toolkit
{
	public class SoundPlayer : ISoundPlayer
	{
		private Context _context;
		private MediaPlayer _mediaPlayer;

		public SoundPlayer(Context context)
		{
			_context = context;
		}

		public void PlaySound(string soundIdentifier)
		{
			// Only the bare file name is used, so sounds/beep.mp3 looks up the raw resource beep.
			soundIdentifier = Path.GetFileNameWithoutExtension(soundIdentifier);
			int resID = _context.Resources.GetIdentifier(soundIdentifier, "raw", _context.PackageName);
			try
			{

				// An unknown name gives resource id 0. The resulting failure is caught and logged
				// as a warning.
				_mediaPlayer = MediaPlayer.Create(_context, resID);
				_mediaPlayer.SetVolume(1.0f, 1.0f);
				_mediaPlayer.SetOnCompletionListener(new MediaPlayerCompletionListener());
				_mediaPlayer.Start();
			}
			catch (Exception)
			{
				CVLog.Warning("No sound with identifier " + soundIdentifier);
			}
		}

		public void StopSound()
		{
			if (_mediaPlayer != null)
			{
				try
				{
					_mediaPlayer.Stop();
					_mediaPlayer.Release();
					_mediaPlayer = null;
				}
				catch (Exception)
				{ }
			}
		}
	}

	public class MediaPlayerCompletionListener : Java.Lang.Object, MediaPlayer.IOnCompletionListener
	{
		/// <summary>
		/// Each player releases itself when its playback ends.
		/// </summary>
		public void OnCompletion(MediaPlayer mp)
		{
			mp.Release();
		}
	}
}
