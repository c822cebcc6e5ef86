/*
 * Turns an ICVAudioRecorder's events into display strings and bindable state. Recorder time ticks
 * become an elapsed clock and, when a duration limit applies, a countdown. Meter updates and the
 * finished file path pass straight into properties. StartRecordingCommand takes an optional
 * TimeSpan limit, resets the clock and starts the recorder, and StopRecordingCommand stops it. The
 * countdown for each tick is computed from _currentRecordDuration, which the start command updates
 * before starting the recorder.
 */
using System;
using ReactiveUI;
using ReactiveUI.Legacy;
using System.Reactive.Linq;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
    /// <summary>
    /// Drives a recorder's clock and meters for the view. Remaining time is shown only when a
    /// record duration is given.
    /// </summary>
    public class AudioRecordViewModel : BaseViewModel
    {

        #region Properties

        /// <summary>
        /// A custom TimeSpan format carries no sign, so the countdown strings add their own leading
        /// "-".
        /// </summary>
        const string _TimeFormat = @"mm\:ss";

        private string _elapsedTime;
        public string ElapsedTime
        {
            get { return _elapsedTime; }
            protected set { this.RaiseAndSetIfChanged(ref _elapsedTime, value); }
        }

        private string _remainingTime;
        public string RemainingTime
        {
            get { return _remainingTime; }
            protected set { this.RaiseAndSetIfChanged(ref _remainingTime, value); }
        }

        /// <summary>
        /// Unlike the other properties, this setter raises both notifications on every assignment,
        /// even when the same value is assigned again.
        /// </summary>
        private CVAudioMeters _currentMeters;
        public CVAudioMeters CurrentMeters
        {
            get { return _currentMeters; }
            protected set
            {
                this.RaisePropertyChanging("CurrentMeters");
                _currentMeters = value;
                this.RaisePropertyChanged("CurrentMeters");
            }
        }

        /// <summary>
        /// Set from the recorder's FinishedObs, so it changes only when the recorder reports a
        /// finished file.
        /// </summary>
        private string _currentRecordedFilePath;
        public string CurrentRecordedFilePath
        {
            get { return _currentRecordedFilePath; }
            protected set { this.RaiseAndSetIfChanged(ref _currentRecordedFilePath, value); }
        }

        public ReactiveCommand StartRecordingCommand { get; private set; }
        public ReactiveCommand StopRecordingCommand { get; private set; }

        #endregion



        #region Private properties

        private ICVAudioRecorder _recorder;
        /// <summary>
        /// _defaultRecordDuration stays fixed after construction. _currentRecordDuration holds the
        /// limit of the current or last recording, and TimeSpan.Zero (the default) means no limit,
        /// which leaves RemainingTime empty.
        /// </summary>
        private TimeSpan _defaultRecordDuration;
        private TimeSpan _currentRecordDuration;

        #endregion



        #region Constructors

        public AudioRecordViewModel(TimeSpan defaultRecordDuration = default(TimeSpan), ICVAudioRecorder recorder = null)
        {
            // An explicitly passed recorder wins over the one resolved from DI.
            _recorder = recorder ?? DI.GetService<ICVAudioRecorder>();
            if (_recorder == null)
            {
                throw new ArgumentNullException("recorder");
            }

            _defaultRecordDuration = defaultRecordDuration;
            // Both durations must be assigned before RevertTimesToDefault, which reads the default
            // one, and before any tick arrives, since ticks read the current one.
            _currentRecordDuration = defaultRecordDuration;

            RevertTimesToDefault();

            //Current record duration changed
            RegisterDisposable(_recorder.CurrentTimeChangedObs
                                        .Select(
                                            time =>
                                            new
                                            {
                                                Elapsed = time.ToString(_TimeFormat),
                                                Remaining = ( 
                                                              _currentRecordDuration != default(TimeSpan) 
                                                            ? string.Format(@"-{0}", (time - _currentRecordDuration).ToString(_TimeFormat))
                                                            : ""
                                                            )
                                            }
                                        )
                                        .Subscribe(time =>
                                        {
                                            // Elapsed and Remaining are computed together per
                                            // tick. With a 01:00 limit and a tick at 00:15, time
                                            // minus limit is −45 s, formatted "00:45" and shown as
                                            // "-00:45".
                                            ElapsedTime = time.Elapsed;
                                            RemainingTime = time.Remaining;
                                        })
            );

            //Bind meters
            RegisterDisposable(
                _recorder.MetersUpdatedObs.BindTo(
                                                  this, 
                                                  self => self.CurrentMeters
                                                 )
            );

            //Bind finished 
            RegisterDisposable(
                _recorder.FinishedObs.BindTo(
                                             this,
                                             self => self.CurrentRecordedFilePath
                                            )
            );

            // Start requests made while the recorder reports IsRecording are filtered out, so they
            // neither reset the clock nor change the limit.
            StartRecordingCommand = new ReactiveCommand();
            RegisterDisposable(StartRecordingCommand);
            RegisterDisposable(
                StartRecordingCommand
                    .Where(_ => !_recorder.IsRecording)
                    .Do(_ => RevertTimesToDefault())
                    .Select(o => o as TimeSpan? ?? _defaultRecordDuration)
                    .Subscribe(duration =>
                    {
                        // Set before StartRecording so the first tick already counts down from the
                        // new limit. The RemainingTime written by RevertTimesToDefault is then
                        // overwritten with this limit, e.g. 30 s gives "-00:30".
                        _currentRecordDuration = duration;
                        RemainingTime = duration != default(TimeSpan) ? string.Format(@"-{0}", duration.ToString(_TimeFormat)) : "";
                        _recorder.StartRecording(duration);
                    })
            );

            StopRecordingCommand = new ReactiveCommand();
            RegisterDisposable(StopRecordingCommand);
            RegisterDisposable(StopRecordingCommand
                                    .Subscribe(_ => _recorder.StopRecording())
            );
        }

        #endregion

        #region Public methods

        //Revert times based on default record duration.
        //If duration was not given, set time to zero
        public void RevertTimesToDefault()
        {
            var emptyTime = new TimeSpan();

            // Always "00:00".
            ElapsedTime = emptyTime.ToString(_TimeFormat);

            RemainingTime = (_defaultRecordDuration == emptyTime 
                                ? "" 
                                : string.Format(@"-{0}", _defaultRecordDuration.ToString(_TimeFormat))
                );
        }

        #endregion
    }
}
