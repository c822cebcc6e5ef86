// Stand-in for Android.Speech.Tts.TextToSpeech (Android host): the speech engine. It starts, queues
// utterances and reports their progress on the main thread; the device has no speaker, so each queued
// utterance is over as soon as it starts.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Java.Util;

namespace Android.Speech.Tts
{
	/// <summary>
	/// Ignores the text, pitch, rate and locale and always reports success at start; each queued
	/// utterance id is taken in turn and passed to OnStart then OnDone, as null when no utteranceId
	/// entry is given.
	/// </summary>
	public class TextToSpeech : Java.Lang.Object
	{
		public interface IOnInitListener
		{
			void OnInit (OperationResult status);
		}

		public interface IOnUtteranceCompletedListener
		{
			void OnUtteranceCompleted (string utteranceId);
		}

		public static int MaxSpeechInputLength {
			get { return 4000; }
		}

		readonly Queue<string> _utterances = new Queue<string> ();
		float _pitch = 1f, _speechRate = 1f;
		Locale _language = Locale.Default;
		UtteranceProgressListener _progressListener;
		bool _shutdown;

		public TextToSpeech (Context context, IOnInitListener listener)
		{
			Post (() => listener.OnInit (OperationResult.Success));
		}

		static void Post (Action action)
		{
			if (Looper.MainLooper != null)
				new Handler (Looper.MainLooper).Post (action);
			else
				Task.Run (action);
		}

		public OperationResult SetPitch (float pitch)
		{
			_pitch = pitch;
			return OperationResult.Success;
		}

		public OperationResult SetSpeechRate (float speechRate)
		{
			_speechRate = speechRate;
			return OperationResult.Success;
		}

		public void SetLanguage (Locale loc)
		{
			_language = loc;
		}

		public OperationResult SetOnUtteranceProgressListener (UtteranceProgressListener listener)
		{
			_progressListener = listener;
			return OperationResult.Success;
		}

		public bool IsSpeaking {
			get { lock (_utterances) return _utterances.Count > 0; }
		}

		public OperationResult Speak (string text, QueueMode queueMode, IDictionary<string, string> @params)
		{
			if (_shutdown)
				return OperationResult.Error;
			string utteranceId = null;
			if (@params != null)
				@params.TryGetValue ("utteranceId", out utteranceId);
			lock (_utterances) {
				if (queueMode == QueueMode.Flush)
					_utterances.Clear ();
				_utterances.Enqueue (utteranceId);
			}
			Post (SpeakNext);
			return OperationResult.Success;
		}

		void SpeakNext ()
		{
			string utteranceId;
			lock (_utterances) {
				if (_utterances.Count == 0)
					return;
				utteranceId = _utterances.Dequeue ();
			}
			if (_progressListener != null) {
				_progressListener.OnStart (utteranceId);
				_progressListener.OnDone (utteranceId);
			}
		}

		public OperationResult Stop ()
		{
			lock (_utterances)
				_utterances.Clear ();
			return OperationResult.Success;
		}

		public void Shutdown ()
		{
			Stop ();
			_shutdown = true;
		}
	}
}
