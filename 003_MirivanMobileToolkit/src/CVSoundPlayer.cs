/*
 * Plays a named sound from the app's raw resources and releases each player when its playback
 * ends.
 */
using System;
using System.IO;
using Android.Content;
using Android.Media;
using Mirivan;
using Android.Runtime;

namespace Mirivan.Mobile.Toolkit
{
	public class CVSoundPlayer : ICVSoundPlayer
	{
		Context _context;
		public CVSoundPlayer(Context context)
		{
			_context = context;
		}

		public void PlaySound(string soundIdentifier)
		{
			// Resources are looked up by bare name, e.g. "click.mp3" becomes "click".
			soundIdentifier = Path.GetFileNameWithoutExtension(soundIdentifier);
			var resID = _context.Resources.GetIdentifier(soundIdentifier, "raw", _context.PackageName);

			// A failure to create or start the player is logged as a warning rather than thrown.
			try
			{
				var mediaPlayer = MediaPlayer.Create(_context, resID);

				mediaPlayer.SetVolume(1f, 1f);
				// The listener releases the player on completion, because no reference to it is
				// kept here.
				mediaPlayer.SetOnCompletionListener(new MediaPlayerCompletionListener());
				mediaPlayer.Start();
			}
			catch (Exception)
			{
				CVLog.Warning("No sound with identifier " + soundIdentifier);
			}
		}
	}

	class MediaPlayerCompletionListener : Java.Lang.Object, MediaPlayer.IOnCompletionListener
	{
		public void OnCompletion(MediaPlayer mp)
		{
			mp.Release();
		}
	}

}
