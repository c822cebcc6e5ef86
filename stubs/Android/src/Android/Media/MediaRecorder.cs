// Stand-in for Android.Media.MediaRecorder (Android host): records the microphone into a file. The device
// has no microphone, so Stop writes an AMR-NB stream of silent frames lasting as long as the recording.
using System;
using System.IO;

namespace Android.Media
{
	public class MediaRecorder : Java.Lang.Object
	{
		public class ErrorEventArgs : EventArgs
		{
		}

		public event EventHandler<ErrorEventArgs> Error;

		string _outputFile;
		bool _prepared;
		DateTime? _startedAt;

		public void SetAudioSource (AudioSource audioSource)
		{
		}

		public void SetOutputFormat (OutputFormat outputFormat)
		{
		}

		public void SetAudioEncoder (AudioEncoder audioEncoder)
		{
		}

		public void SetOutputFile (string path)
		{
			_outputFile = path;
		}

		public void Prepare ()
		{
			if (_outputFile == null)
				throw new IOException ("No output file was set.");
			_prepared = true;
		}

		public void Start ()
		{
			if (!_prepared)
				throw new InvalidOperationException ("Start was called before Prepare.");
			_startedAt = DateTime.UtcNow;
		}

		public void Stop ()
		{
			if (_startedAt == null)
				throw new InvalidOperationException ("Stop was called before Start.");
			// "#!AMR\n" then one 20 ms NO_DATA frame (0x7C) per 20 ms recorded.
			var frames = (int)((DateTime.UtcNow - _startedAt.Value).TotalMilliseconds / 20);
			var bytes = new byte[6 + frames];
			System.Text.Encoding.ASCII.GetBytes ("#!AMR\n").CopyTo (bytes, 0);
			for (var i = 6; i < bytes.Length; i++)
				bytes [i] = 0x7C;
			File.WriteAllBytes (_outputFile, bytes);
			_startedAt = null;
		}

		public void Reset ()
		{
			_outputFile = null;
			_prepared = false;
			_startedAt = null;
		}

		public void Release ()
		{
			Reset ();
		}
	}
}
