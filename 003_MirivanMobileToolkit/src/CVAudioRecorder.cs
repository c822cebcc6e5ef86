/*
 * Records microphone audio to a new AMR-NB 3GP file in the app's temporary directory and reports
 * progress through Rx subjects. StartRecording configures a fresh MediaRecorder, and once it has
 * started, a 100 ms timer pushes the elapsed time. StopRecording stops and releases the recorder,
 * publishes the file path on FinishedObs and stops the timer. Recorder errors are published on
 * ErrorObs rather than thrown. StopRecording needs a prior successful StartRecording.
 */
using System;
using System.IO;
using Android.Content;
using Android.Media;
using Mirivan;
using System.Timers;
using System.Reactive.Subjects;

namespace Mirivan.Mobile.Toolkit
{
	public class CVAudioRecorder : ICVAudioRecorder
	{
		MediaRecorder _recorder;

		bool _isRecording;

		string _filePath;

		/// <summary>
		/// Unix timestamp taken at start; elapsed time is the integral difference read as seconds,
		/// so CurrentTimeChangedObs advances in whole seconds although the timer fires every 100
		/// ms.
		/// </summary>
		long _startTime;

		/// <summary>
		/// The subjects are created once per instance and never completed, so subscribers stay
		/// attached across recordings.
		/// </summary>
		ISubject<CVAudioMeters> _metersUpdated = new Subject<CVAudioMeters>();
		ISubject<TimeSpan> _currentTimeChanged = new Subject<TimeSpan>();
		ISubject<string> _finished = new Subject<string>();
		ISubject<CVHumanException> _errorSubj = new Subject<CVHumanException>();

		Timer _timer;

		public CVAudioRecorder()
		{
			_isRecording = false;

			UpdateFrequency = 30;
		}

		public IObservable<CVAudioMeters> MetersUpdatedObs
		{
			get
			{
				return _metersUpdated;
			}
		}

		public IObservable<TimeSpan> CurrentTimeChangedObs
		{
			get
			{
				return _currentTimeChanged;
			}
		}

		public IObservable<string> FinishedObs
		{
			get
			{
				return _finished;
			}
		}

		public IObservable<CVHumanException> ErrorObs
		{
			get
			{
				return _errorSubj;
			}
		}

		public double UpdateFrequency { get; set; }

		public bool IsRecording
		{
			get
			{
				return _isRecording;
			}
		}

		public void StartRecording(TimeSpan forDuration = default(TimeSpan))
		{
			// The flag is set before Prepare and Start, and is cleared again if either of them throws.
			_isRecording = true;

			_recorder = new MediaRecorder();
			_recorder.SetAudioSource(AudioSource.Mic);
			_recorder.SetOutputFormat(OutputFormat.ThreeGpp);
			_recorder.SetAudioEncoder(AudioEncoder.AmrNb);

			// A GUID name gives each recording its own file, so earlier recordings are not
			// overwritten.
			_filePath = Path.Combine(MobileDirectory.AppTemporaryDirectory, Guid.NewGuid() + ".3gp");
			_recorder.SetOutputFile(_filePath);
			_recorder.Error += HandleRecorderOnError;

			try
			{
				_recorder.Prepare();

				_recorder.Start();
			}
			catch
			{
				_recorder.Error -= HandleRecorderOnError;
				_recorder.Release();
				_isRecording = false;
				throw;
			}

			_startTime = DateTime_UnixTimestamp.ToUnixTimestamp(DateTime.Now);

			// System.Timers.Timer raises Elapsed on a thread-pool thread, so CurrentTimeChangedObs
			// subscribers are not called on the UI thread.
			_timer = new Timer(100.0);
			_timer.Elapsed += _timer_Elapsed;
			_timer.Start();
		}

		void _timer_Elapsed (object sender, ElapsedEventArgs e)
		{
			// Example: a start timestamp of 1000 and a current one of 1003 publish 00:00:03.
			_currentTimeChanged.OnNext(TimeSpan.FromSeconds(DateTime_UnixTimestamp.ToUnixTimestamp(DateTime.Now) - _startTime));
		}

		void HandleRecorderOnError(object sender, MediaRecorder.ErrorEventArgs errorEventArgs)
		{
			// Every recorder error maps to the same generic CVHumanException; the event's details
			// are not forwarded.
			_errorSubj.OnNext(new CVHumanException(null)
				{
					LocalizedDescription = "unknow_error_occured"
				});
		}

		public void StopRecording()
		{
			// Unsubscribing first means an error raised while stopping is not published.
			_recorder.Error -= HandleRecorderOnError;

			_recorder.Stop();
			_recorder.Reset();
			_recorder.Release();

			// The path is published only after Stop and Release, so the file is finalized when
			// subscribers get it.
			_finished.OnNext(_filePath);

			_timer.Stop();
			_timer.Elapsed -= _timer_Elapsed;
			_isRecording = false;
		}
	}
}
