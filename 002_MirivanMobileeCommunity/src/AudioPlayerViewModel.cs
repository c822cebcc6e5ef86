/*
 * Wraps an ICVAudioPlayer for one local audio file so a view can bind to its state and drive it
 * through commands. The constructor first resolves and checks the player and the file, then binds
 * the player's observables into properties, then builds the commands. Data flows two ways. Player
 * state comes in through the *Obs streams into CurrentTime, Duration, Volume, SpeakersAreOn and
 * IsPlaying, and the two description strings are derived from those. User actions go out through
 * commands that call player methods or write player properties.
 */
using System;
using ReactiveUI;
using ReactiveUI.Legacy;
using Mirivan.Mobile.Toolkit;
using System.Reactive.Linq;

namespace Mirivan.Mobile.eCommunity
{
    public class AudioPlayerViewModel : BaseViewModel
    {
        #region Player properties

        /// <summary>
        /// Only the player's CurrentTimeObs writes this; the protected setter keeps views from
        /// changing it directly, so seeking goes through SetCurrentTimeCommand.
        /// </summary>
        private TimeSpan _currentTime;
        public TimeSpan CurrentTime
        {
            get { return _currentTime; }
            protected set { this.RaiseAndSetIfChanged(ref _currentTime, value); }
        }

        /// <summary>
        /// Recomputed from CurrentTime with the mm\:ss format. WhenAnyValue emits the current value
        /// on subscribe, so it reads "00:00" before the player reports anything.
        /// </summary>
        private string _currentTimeDescription;
        public string CurrentTimeDescription
        {
            get { return _currentTimeDescription; }
            protected set { this.RaiseAndSetIfChanged(ref _currentTimeDescription, value); }
        }

        private TimeSpan _duration;
        public TimeSpan Duration
        {
            get { return _duration; }
            protected set { this.RaiseAndSetIfChanged(ref _duration, value); }
        }

        private string _durationDescription;
        public string DurationDescription
        {
            get { return _durationDescription; }
            protected set { this.RaiseAndSetIfChanged(ref _durationDescription, value); }
        }

        /// <summary>
        /// Mirrors the volume the player reports. A value sent through SetVolumeCommand shows up
        /// here only once the player echoes it on VolumeObs.
        /// </summary>
        private float _volume;
        public float Volume
        {
            get { return _volume; }
            protected set { this.RaiseAndSetIfChanged(ref _volume, value); }
        }

        private bool _speakersAreOn;
        public bool SpeakersAreOn
        {
            get { return _speakersAreOn; }
            protected set { this.RaiseAndSetIfChanged(ref _speakersAreOn, value); }
        }
            
        /// <summary>
        /// TogglePlayPauseCommand reads this flag to choose between pause and play, so it reflects
        /// the player's last report and not the last command sent.
        /// </summary>
        private bool _isPlaying;
        public bool IsPlaying
        {
            get { return _isPlaying; }
            protected set { this.RaiseAndSetIfChanged(ref _isPlaying, value); }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Every command is a legacy ReactiveCommand with no can-execute condition. Subscribers
        /// receive the parameter passed to Execute, and the setters below ignore it unless it has
        /// the exact expected type.
        /// </summary>
        public ReactiveCommand PlayCommand                { get; private set; }
        public ReactiveCommand PauseCommand               { get; private set; }
        public ReactiveCommand StopCommand                { get; private set; }
        public ReactiveCommand TogglePlayPauseCommand     { get; private set; }
        public ReactiveCommand SetSpeakerOnCommand        { get; private set; }
        public ReactiveCommand SetSpeakerOffCommand       { get; private set; }
        public ReactiveCommand ToggleSpeakerCommand       { get; private set; }
        public ReactiveCommand SetVolumeCommand           { get; private set; }
        public ReactiveCommand SetCurrentTimeCommand      { get; private set; }

        #endregion



        #region Private properties

        /// <summary>
        /// mm is the minutes component (0–59) and ss the seconds component, so 75 seconds renders
        /// as "01:15" and a span of 1:05:30 as "05:30".
        /// </summary>
        const string _timeFormat = @"mm\:ss";

        private ICVAudioPlayer _audioPlayer;

        #endregion



        #region Constructors

        /// <summary>
        /// The order matters: SetupAudioInfo and SetupCommands both dereference _audioPlayer, which
        /// SetupDependencies assigns.
        /// </summary>
        public AudioPlayerViewModel(string audioFilePath, ICVAudioPlayer audioPlayer = null)
        {
            SetupDependencies(audioFilePath, audioPlayer);
            SetupAudioInfo();
            SetupCommands();
        }

        /// <summary>
        /// An explicitly passed player wins over the DI one. The player is checked before the path,
        /// so a missing player is reported even when the path is also bad.
        /// </summary>
        private void SetupDependencies(string audioFilePath, ICVAudioPlayer audioPlayer)
        {
            _audioPlayer = audioPlayer ?? DI.GetService<ICVAudioPlayer>();
            if (_audioPlayer == null)
            {
                throw new ArgumentNullException("audioPlayer");
            }

            // Null, empty and whitespace-only paths all raise ArgumentNullException, while a
            // well-formed path to a nonexistent file raises FileNotFoundException.
            if (String.IsNullOrWhiteSpace(audioFilePath))
            {
                throw new ArgumentNullException("audioFilePath");
            }
            else if (!System.IO.File.Exists(audioFilePath))
            {
                throw new System.IO.FileNotFoundException("Audio file not found", audioFilePath);
            }

            // The player receives the plain local file path as its AudioFileUrl.
            _audioPlayer.AudioFileUrl = audioFilePath;
        }

        private void SetupAudioInfo()
        {
            // Each player stream is bound one way into a property, and every subscription is
            // handed to RegisterDisposable.
            RegisterDisposable(
                _audioPlayer.CurrentTimeObs.BindTo(
                                                   this,
                                                   self => self.CurrentTime
                                                  )
            );
            // Derived from the property rather than from CurrentTimeObs, so the text follows any
            // value the property takes.
            RegisterDisposable(
                this.WhenAnyValue(self => self.CurrentTime)
                    .Select(t => t.ToString(_timeFormat))
                    .BindTo(
                            this,
                            self => self.CurrentTimeDescription
                           )
            );

            RegisterDisposable(
                _audioPlayer.DurationObs.BindTo(
                                                this,
                                                self => self.Duration
                                               )
            );
            RegisterDisposable(
                this.WhenAnyValue(self => self.Duration)
                    .Select(t => t.ToString(_timeFormat))
                    .BindTo(
                            this,
                            self => self.DurationDescription
                           )
            );

            RegisterDisposable(
                _audioPlayer.VolumeObs.BindTo(
                                              this,
                                              self => self.Volume
                                             )
            );

            RegisterDisposable(
                _audioPlayer.SpeakersAreOnObs.BindTo(
                                                     this,
                                                     self => self.SpeakersAreOn
                                                    )
            );

            RegisterDisposable(
                _audioPlayer.IsPlayingObs.BindTo(
                                                 this,
                                                 self => self.IsPlaying
                                                )
            );
        }
            
        private void SetupCommands()
        {
            // Each command and its subscription are registered separately: the command object
            // itself is disposable, as is the subscription that forwards it to the player.
            PlayCommand = new ReactiveCommand();
            RegisterDisposable(PlayCommand);
            RegisterDisposable(
                PlayCommand.Subscribe(_ => _audioPlayer.Play())
            );

            PauseCommand = new ReactiveCommand();
            RegisterDisposable(PauseCommand);
            RegisterDisposable(
                PauseCommand.Subscribe(_ => _audioPlayer.Pause())
            );

            StopCommand = new ReactiveCommand();
            RegisterDisposable(StopCommand);
            RegisterDisposable(
                StopCommand.Subscribe(_ => _audioPlayer.Stop())
            );

            TogglePlayPauseCommand = new ReactiveCommand();
            RegisterDisposable(TogglePlayPauseCommand);
            // The toggle re-executes PauseCommand or PlayCommand instead of calling the player
            // directly, so anything subscribed to those two commands also sees toggled actions.
            RegisterDisposable(
                TogglePlayPauseCommand.Subscribe(
                                                 _ => 
                                                 {
                                                     if (IsPlaying)
                                                     {
                                                         PauseCommand.Execute(null);
                                                     }
                                                     else
                                                     {
                                                         PlayCommand.Execute(null);
                                                     }
                                                 }
                                                )
            );

            SetSpeakerOnCommand = new ReactiveCommand();
            RegisterDisposable(SetSpeakerOnCommand);
            RegisterDisposable(
                SetSpeakerOnCommand.Subscribe(_ => _audioPlayer.TurnOnSpeaker())
            );

            SetSpeakerOffCommand = new ReactiveCommand();
            RegisterDisposable(SetSpeakerOffCommand);
            RegisterDisposable(
                SetSpeakerOffCommand.Subscribe(_ => _audioPlayer.TurnOffSpeaker())
            );

            ToggleSpeakerCommand = new ReactiveCommand();
            RegisterDisposable(ToggleSpeakerCommand);
            RegisterDisposable(
                ToggleSpeakerCommand.Subscribe(_ => _audioPlayer.ToggleSpeaker())
            );


            // Only a boxed float passes the filter. Execute(0.5f) sets player.Volume to 0.5, while
            // Execute(0.5) (a double) or Execute(null) is dropped silently.
            SetVolumeCommand = new ReactiveCommand();
            RegisterDisposable(SetVolumeCommand);
            RegisterDisposable(
                SetVolumeCommand
                    .Where(o => o is float)
                    .Cast<float>()
                    .BindTo(
                            _audioPlayer,
                            player => player.Volume
                           )
            );


            // Seeking works like the volume setter: only a TimeSpan parameter reaches
            // player.CurrentTime, and any other value is ignored.
            SetCurrentTimeCommand = new ReactiveCommand();
            RegisterDisposable(SetCurrentTimeCommand);
            RegisterDisposable(
                SetCurrentTimeCommand
                .Where(o => o is TimeSpan)
                .Cast<TimeSpan>()
                .BindTo(
                        _audioPlayer,
                        player => player.CurrentTime
                )
            );
        }

        #endregion
    }
}
