/*
 * Wraps Android TextToSpeech behind ICVSpeechSynthesizer and republishes its callbacks as
 * observables. The constructor stores settings and starts the engine. OnInit marks it ready,
 * pushes the stored pitch, rate and language, and registers this object as the progress listener.
 * Until then, the property setters only store values, and Speak, PauseSpeaking and StopSpeaking
 * log a warning and do nothing. Each utterance uses its own text as its id, so the start, finish,
 * cancel and pause events carry the spoken text.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Speech.Tts;
using Android.Util;
using Java.Lang;
using Java.Util;

namespace Mirivan.Mobile.Toolkit
{
	public class CVSpeechSynthesizer : UtteranceProgressListener, ICVSpeechSynthesizer, TextToSpeech.IOnInitListener, TextToSpeech.IOnUtteranceCompletedListener
	{
		private TextToSpeech _tts;
		private float _pitchMultiplier;
		private float _rate;
		private Locale _language;
		private Action<OperationResult> _onInit;
		/// <summary>
		/// Guards every engine call in the setters and actions; it is set true only in OnInit.
		/// </summary>
		private bool _isReady;

		#region PitchMultiplier
		public float PitchMultiplier {
			get { return _pitchMultiplier; }
			set {
				_pitchMultiplier = value;
				if (_isReady) {
					_tts.SetPitch (_pitchMultiplier);
				}
			}
		}
		#endregion

		#region Rate
		public float Rate {
			get { return _rate; }
			set {
				_rate = value;
				if (_isReady) {
					_tts.SetSpeechRate (_rate);
				}
			}
		}
		#endregion

		#region Language
		public Locale Language {
			get { return _language; }
			set {
				_language = value;
				if (_isReady) {
					_tts.SetLanguage (_language);
				}
			}
		}
		#endregion

		#region Observable implementations
		private System.Reactive.Subjects.ISubject<bool> _isSpeakingObs = new System.Reactive.Subjects.Subject<bool>();
		private System.Reactive.Subjects.ISubject<Tuple<ICVSpeechSynthesizer,string>> _didStartObs = new System.Reactive.Subjects.Subject<Tuple<ICVSpeechSynthesizer,string>>();
		private System.Reactive.Subjects.ISubject<Tuple<ICVSpeechSynthesizer, CVRange, string>> _willSpeakObs = new System.Reactive.Subjects.Subject<Tuple<ICVSpeechSynthesizer, CVRange, string>>();
		private System.Reactive.Subjects.ISubject<Tuple<ICVSpeechSynthesizer,string>> _didCancelObs = new System.Reactive.Subjects.Subject<Tuple<ICVSpeechSynthesizer,string>>();
		private System.Reactive.Subjects.ISubject<Tuple<ICVSpeechSynthesizer, string>> _didContinueObs = new System.Reactive.Subjects.Subject<Tuple<ICVSpeechSynthesizer, string>>();
		private System.Reactive.Subjects.ISubject<Tuple<ICVSpeechSynthesizer,string>> _didFinishObs = new System.Reactive.Subjects.Subject<Tuple<ICVSpeechSynthesizer,string>>();
		private System.Reactive.Subjects.ISubject<Tuple<ICVSpeechSynthesizer,string>> _didPauseObs = new System.Reactive.Subjects.Subject<Tuple<ICVSpeechSynthesizer,string>>();
		#endregion

		/// <summary>
		/// Rate and PitchMultiplier are set before _tts exists. This works only because _isReady is
		/// still false, so the setters just store the values for OnInit. A null context falls back
		/// to the shared Android context.
		/// </summary>
		public CVSpeechSynthesizer (Context context = null, Action<OperationResult> onInit = null)
		{
			_onInit = onInit;
			_isReady = false;
			Rate = 1.0f;
			PitchMultiplier = 1.0f;
			_tts = new TextToSpeech (context ?? AndroidContext.SharedContext, this);
		}

		#region Ovverides
		/// <summary>
		/// OnInit sets _isReady and applies the pitch and rate even when status is not Success.
		/// A language set before init is applied here as well.
		/// </summary>
		public void OnInit (OperationResult status)
		{
			_isReady = true;
			_tts.SetPitch (PitchMultiplier);
			_tts.SetSpeechRate (Rate);
			if (_language != null) {
				_tts.SetLanguage (_language);
			}
			_tts.SetOnUtteranceProgressListener (this);

			if (_onInit != null) {
				_onInit (status);
			}
		}

		/// <summary>
		/// OnDone and this callback publish the same sequence: finish, then pause with the same id,
		/// then false on IsSpeakingObs.
		/// </summary>
		public void OnUtteranceCompleted (string utteranceId)
		{
			_didFinishObs.OnNext (Tuple.Create<ICVSpeechSynthesizer,string>(this, utteranceId));
			_didPauseObs.OnNext (Tuple.Create<ICVSpeechSynthesizer,string>(this, utteranceId));
			_isSpeakingObs.OnNext (false);
		}

		public override void OnDone (string utteranceId)
		{
			_didFinishObs.OnNext (Tuple.Create<ICVSpeechSynthesizer,string>(this, utteranceId));
			_didPauseObs.OnNext (Tuple.Create<ICVSpeechSynthesizer,string>(this, utteranceId));
			_isSpeakingObs.OnNext (false);
		}

		/// <summary>
		/// Errors are reported as cancellations, followed by false on IsSpeakingObs.
		/// </summary>
		public override void OnError (string utteranceId)
		{
			_didCancelObs.OnNext (Tuple.Create<ICVSpeechSynthesizer,string>(this, utteranceId));
			_isSpeakingObs.OnNext (false);
		}

		/// <summary>
		/// WillSpeakObs gets a range over the whole id, which is the full text, starting at 0;
		/// there is no per-word progress.
		/// </summary>
		public override void OnStart (string utteranceId)
		{
			_didStartObs.OnNext (Tuple.Create<ICVSpeechSynthesizer,string>(this, utteranceId));
			_willSpeakObs.OnNext (Tuple.Create<ICVSpeechSynthesizer, CVRange, string>(this, utteranceId.Range(), utteranceId));
			_isSpeakingObs.OnNext (true);
		}
		#endregion

		/// <summary>
		/// Text is queued after any current speech. Example: with the engine ready and a
		/// 50-character text, the text is queued with itself as the utterance id. In the else
		/// branches the length check comes before the readiness check, so an over-long text logs
		/// the length warning even when the engine is not ready.
		/// </summary>
		public void Speak (string text, string language = null)
		{
			if (_isReady && text.Length <= TextToSpeech.MaxSpeechInputLength) {
				Dictionary<string, string> speechParams = new Dictionary<string, string>();
				speechParams["utteranceId"] = text;

				var result = _tts.Speak (text, QueueMode.Add, speechParams);
				if (result != OperationResult.Success) {
					CVLog.Warning ("An error occured during speech of text : {0}.", text);
				}
			} else if (text.Length > TextToSpeech.MaxSpeechInputLength) {
				CVLog.Warning ("The text is too long. {0} characters. Max allowed : {1}.", text.Length, TextToSpeech.MaxSpeechInputLength);
			} else {
				CVLog.Warning ("The speech synthesizer is not ready yet. Try again later.");
			}
		}

		/// <summary>
		/// Android has no pause, so this calls StopSpeaking, which interrupts the current utterance
		/// and discards the queue; ContinueSpeaking cannot resume it.
		/// </summary>
		public bool PauseSpeaking (CVSpeechBoundary boundary = CVSpeechBoundary.Immediate)
		{
			bool result = false;

			if (_isReady) {
				result = StopSpeaking (boundary);
			} else {
				CVLog.Warning ("The speech synthesizer is not ready yet. Try again later.");
				result = false;
			}

			return result;
		}

		/// <summary>
		/// Returns true only when the engine reports Success for Stop.
		/// </summary>
		public bool StopSpeaking (CVSpeechBoundary boundary = CVSpeechBoundary.Immediate)
		{
			bool result = false;

			if (_isReady) {
				result = _tts.Stop () == OperationResult.Success;
			} else {
				CVLog.Warning ("The speech synthesizer is not ready yet. Try again later.");
				result = false;
			}

			return result;
		}

		public bool ContinueSpeaking ()
		{
			// Not available on android
			return false;
		}

		/// <summary>
		/// Reads the engine directly rather than the observable state.
		/// </summary>
		public bool IsSpeaking {
			get {
				return _tts.IsSpeaking;
			}
		}

		#region Observables implementations

		public IObservable<bool> IsSpeakingObs
		{
			get { return _isSpeakingObs; }
		}

		public IObservable<Tuple<ICVSpeechSynthesizer,string>> DidStartObs
		{
			get { return _didStartObs; }
		}

		public IObservable<Tuple<ICVSpeechSynthesizer, CVRange, string>> WillSpeakObs
		{
			get { return _willSpeakObs; }
		}

		public IObservable<Tuple<ICVSpeechSynthesizer,string>> DidCancelObs
		{
			get { return _didCancelObs; }
		}

		public IObservable<Tuple<ICVSpeechSynthesizer, string>> DidContinueObs
		{
			get { return _didContinueObs; }
		}

		public IObservable<Tuple<ICVSpeechSynthesizer,string>> DidFinishObs
		{
			get { return _didFinishObs; }
		}

		public IObservable<Tuple<ICVSpeechSynthesizer,string>> DidPauseObs
		{
			get { return _didPauseObs; }
		}
		#endregion

		#region IDisposable implementations
		/// <summary>
		/// Shuts the engine down before releasing the Java object; nulling _tts makes a second call
		/// do nothing.
		/// </summary>
		public void Dispose ()
		{
			if (_tts != null) {
				_tts.Shutdown ();
				_tts.Dispose ();
				_tts = null;
			}
		}
		#endregion
	}
}
