/*
 * Runs a timed hunt through up to five research steps, each found either by scanning a matching QR
 * code or by staying close to a BLE beacon. StartChronoGame resets state and starts a 50 ms timer
 * that drives both the countdown and the final-range progress. ResearchNext walks through
 * ChronoGame1 to ChronoGame5 and restarts the beacon scan for each step. Beacon readings flow from
 * the scanner event through ScanBLE into _rssiSubj, where they are scaled for the signal gauge and
 * mapped to a colored band. Staying in the final band for five seconds advances the step. Win
 * records the answer and shows the conclusion, while Lose stops everything and offers the Go
 * button again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using ReactiveUI;
using Mirivan.Mobile.Toolkit;
using System.Linq.Expressions;
using System.Reactive.Subjects;
using i18nNet;
using ReactiveUI.Legacy;
using System.Timers;

namespace Mirivan.Mobile.eCommunity
{
	public class ActionChronoGameViewModel : ActionViewModel
	{
		const bool Debug = false;

		/// <summary>
		/// Milliseconds the player must stay in the final RSSI band before the current step counts
		/// as found.
		/// </summary>
		const int FinalRangeValidationTime = 5000;
		/// <summary>
		/// Bounds used to scale RSSI into SignalStrength: -95 maps to 0 and -35 maps to 1.
		/// </summary>
		const int MinSignalStrength = -95;
		const int MaxSignalStrength = -35;

        string _description;
        public string ConclusionImageUrl { get; set; }
        public ReactiveList<ResearchViewModel> Researches { get; set; }
        public string Description {
            get {
                return _description;
            }
            set {
                this.RaiseAndSetIfChanged (ref _description, value);
            }
        }

        string _pictureUrl;
        public string PictureUrl {
            get {
                return _pictureUrl;
            }
            set {
                this.RaiseAndSetIfChanged (ref _pictureUrl, value);
            }
        }

        bool _showGoButton;
        public bool ShowGoButton {
            get {
                return _showGoButton;
            }
            set {
                this.RaiseAndSetIfChanged (ref _showGoButton, value);
            }
        }
        bool _showGame;
        public bool ShowGame {
            get {
                return _showGame;
            }
            set {
                this.RaiseAndSetIfChanged (ref _showGame, value);
            }
        }
        bool _showConclusion;
        public bool ShowConclusion {
            get {
                return _showConclusion;
            }
            set {
                this.RaiseAndSetIfChanged (ref _showConclusion, value);
            }
        }
        string _remainingTime;
        public string RemainingTime {
            get {
                return _remainingTime;
            }
            set {
                this.RaiseAndSetIfChanged (ref _remainingTime, value);
            }
        }

        double _finalRangeProgress;
        public double FinalRangeProgress {
            get {
                return _finalRangeProgress;
            }
            set {
                this.RaiseAndSetIfChanged (ref _finalRangeProgress, value);
            }
        }
        public string YourResearchesLabel { get; set; }

        public CVColor TextColor { get; set; }
        public CVColor TimeColor { get; set; }
        public CVColor FinalRangeProgressColor { get; set; }
        public CVColor SignalStrengthBackgroundStartColor { get; set; }
        public CVColor SignalStrengthBackgroundEndColor { get; set; }
        public CVColor SignalStrengthIndicatorColor { get; set; }
        public string SignalStrengthLabel { get; set; }

        bool _showSignalStrength;
        public bool ShowSignalStrength {
            get {
                return _showSignalStrength;
            }
            set {
                this.RaiseAndSetIfChanged (ref _showSignalStrength, value);
            }
        }

        double _signalStrength;
        public double SignalStrength {
            get {
                return _signalStrength;
            }
            set {
                this.RaiseAndSetIfChanged (ref _signalStrength, value);
            }
        }

        /// <summary>
        /// One colored RSSI band. A reading matches when Min &lt;= rssi &lt; Max, and the band
        /// flagged IsFinalRange starts the five-second validation.
        /// </summary>
        public class RssiRange
        {
            public int Min { get; set; }
            public int Max { get; set; }
            public CVColor Color { get; set; }
            public bool IsFinalRange { get; set; }
        }

        /// <summary>
        /// One research step as listed on screen. While it is the current step, its BackgroundColor
        /// follows the RSSI band.
        /// </summary>
        public class ResearchViewModel : BaseViewModel
        {
            public ChronoGameResearch Model { get; set; }
            string _name;
            public string Name {
                get {
                    return _name;
                }
                set {
                    this.RaiseAndSetIfChanged (ref _name, value);
                }
            }
            public CVColor TextColor { get; set; }

            CVColor _backgroundColor;
            public CVColor BackgroundColor {
                get {
                    return _backgroundColor;
                }
                set {
                    this.RaiseAndSetIfChanged (ref _backgroundColor, value);
                }
            }

            bool _showFlashButton;
            public bool ShowFlashButton {
                get {
                    return _showFlashButton;
                }
                set {
                    this.RaiseAndSetIfChanged (ref _showFlashButton, value);
                }
            }

            bool _showIcon;
            public bool ShowIcon {
                get {
                    return _showIcon;
                }
                set {
                    this.RaiseAndSetIfChanged (ref _showIcon, value);
                }
            }

            public Action ScanQRCode { get; set; }

            public ResearchViewModel(Action scanQRCode, CVColor textColor)
            {
                ScanQRCode = scanQRCode;
                TextColor = textColor;
                BackgroundColor = CVColor.WhiteColor;
            }
        }

		/// <summary>
		/// Adapts a callback into IScanService so the QR scanner screen can hand scanned URLs back
		/// to this view model.
		/// </summary>
		public class ScanService : IScanService
		{
            Action<string, TechnologyType> _scanUrl;
			public ScanService(Action<string, TechnologyType> scanUrl) {
                _scanUrl = scanUrl;
            }

            public void ScanUrl(string url, TechnologyType type)
            {
                _scanUrl(url, type);
            }
		}

        GameAction _action;

        /// <summary>
        /// One-based position of the current step. It is 0 until the first ResearchNext call.
        /// </summary>
        int _currentResearchIndex;
        ActionChronoGameData _data;

        ResearchViewModel _currentResearchVM;

        DateTime _startTime;
        System.Timers.Timer _timer;

        IBLEScanner _bleScanner;

        List<RssiRange> _ranges;

        ReplaySubject<int> _rssiSubj;

        /// <summary>
        /// Moment the player entered the final band. It is null whenever the player is outside it,
        /// and the timer then leaves FinalRangeProgress alone.
        /// </summary>
        DateTime? _startFinalRange;

        public ISoundPlayer SoundPlayer;

        /// <summary>
        /// Becomes true once the game is won. From then on the RSSI subscription ignores further
        /// bands.
        /// </summary>
        bool _isWin;
        /// <summary>
        /// The initial display depends on whether the action was already answered correctly. A
        /// solved action shows its conclusion text and picture and hides the Go button.
        /// </summary>
        public ActionChronoGameViewModel(GameAction action, ActionDesignViewModel designVM) : base(action, designVM, null)
        {
            _showConclusion = false;
            _action = action;
            _data = action.ChronoGameData;
            _ranges = new List<RssiRange>();
            _rssiSubj = new ReplaySubject<int>();

            ConclusionImageUrl = action.ConclusionPictureUrl;
            FinalRangeProgressColor = CVColor.ColorFromHex("#FF1616", CVColorFormat.Default);
            _bleScanner = DI.GetService<IBLEScanner>();
            _bleScanner.BeaconScanned += _bleScanner_BeaconScanned;

            YourResearchesLabel = "your_researches".Translate();
            SignalStrengthLabel = "signal_strength".Translate();
            SignalStrengthBackgroundStartColor = CVColor.GreyColor;
            SignalStrengthBackgroundEndColor = CVColor.DarkGreyColor;
            SignalStrengthIndicatorColor = FinalRangeProgressColor;

            ShowGame = false;
            ShowGoButton = !_action.AnsweredCorrectly;
            Description = _action.AnsweredCorrectly ? _action.Conclusion : _action.Question;
            PictureUrl = _action.AnsweredCorrectly ? _action.ConclusionPictureUrl : _action.PictureUrl;

            _isWin = _action.AnsweredCorrectly;

            Researches = new ReactiveList<ResearchViewModel>();
            // Rx's blocking First() waits until each design observable yields its first value.
            TextColor = designVM.ActionCategoryTextColorObs.First();
            TimeColor = designVM.ActionCategoryBackgroundColorObs.First();
            SoundPlayer = DI.GetService<ISoundPlayer>();

            SetupRssiRanges();

            RegisterDisposable(_rssiSubj.Do(rssi => {
                // Worked example: max is 95 + (-35) = 60, so an RSSI of -65 gives (-65 + 95) / 60
                // = 0.5. Readings outside -95 to -35 give values below 0 or above 1.
                var max = -MinSignalStrength + MaxSignalStrength;
                var value = (double)(rssi - MinSignalStrength) / (double)max;
                SignalStrength = value;
            }).Select(rssi => {
                // Example: -70 falls in [-72, -68) and picks the fourth band, while a reading of 0
                // or above matches no band and yields null. DistinctUntilChanged passes only band
                // changes. Throttle then acts only once the band has stayed unchanged for one
                // second.
                return _ranges.FirstOrDefault(r => r.Min <= rssi && rssi < r.Max);
            }).DistinctUntilChanged().Throttle(TimeSpan.FromSeconds(1)).Subscribe(range => {
                if (_isWin) return;
                if (range != null) {
                    _currentResearchVM.BackgroundColor = range.Color;
                }
                // Entering the final band restarts the five-second validation and plays the beacon
                // sound. Any other band, or none, cancels the validation and stops the sound.
                if (range != null && range.IsFinalRange) {
                    FinalRangeProgress = 0;
                    _startFinalRange = DateTime.Now;
                    SoundPlayer.PlaySound("ble_sound.mp3");
                } else {
                    FinalRangeProgress = 0;
                    _startFinalRange = null;
                    SoundPlayer.StopSound();
                }
            }));
        }

        /// <summary>
        /// With Bluetooth off, the game does not start right away; the user is asked to enable
        /// Bluetooth. A RetryOperation result turns Bluetooth on but leaves the game unstarted. A
        /// CancelOperation result starts the game anyway, without BLE.
        /// </summary>
        public void StartChrono()
        {
            if (!_bleScanner.BluetoothIsEnabled()) {
                var title = "";
                var message = "you_should_enable_bluetooth".Translate();
                var actions = new List<IRecoveryCommand>();
                actions.Add(new RecoveryCommand("enable".Translate()) {
                    RecoveryResult = RecoveryOptionResult.RetryOperation
                });
                var error = new ReactiveUI.UserError(title, message, actions);
                IDisposable disposable = null;
                disposable = UserError.Throw(error).Subscribe(result => {
                    if (result == RecoveryOptionResult.CancelOperation) {
                        StartChronoGame();
                    } else if (result == RecoveryOptionResult.RetryOperation) {
                        _bleScanner.EnableBluetooth();
                    }
                    // The subscription disposes itself after the first answer.
                    disposable.Dispose();
                });
                return;
            }

            StartChronoGame();
        }

        /// <summary>
        /// Opens the QR scanner. A scanned URL equal to the current step's QRCode advances to the
        /// next step, and any other URL is ignored.
        /// </summary>
        public void ScanQRCode()
        {
            var scanService = new ScanService((url, type) => {
                if (_currentResearchVM != null && _currentResearchVM.Model.QRCode == url) {
                    // Clearing the final-range start stops the timer from also advancing a step
                    // that was just found by QR.
                    _startFinalRange = null;
                    ResearchNext();
                }
            });
            DI.GetService<ITourRouter>().NavigateToQRCodeScanner(scanService, true);
        }

        /// <summary>
        /// Forwards only readings whose UUID, major and minor match the current step's beacon.
        /// Before the first step, _currentResearchVM is null, and the resulting exception is
        /// swallowed by the empty catch.
        /// </summary>
        public void ScanBLE(BeaconScannedArgs args)
        {
            try {
                var research = _currentResearchVM.Model;
                var uuid = args.Uuid;
                var major = args.Major;
                var minor = args.Minor;
                if (uuid == research.BleUuid && major == research.BleMajor && minor == research.BleMinor) {
                    _rssiSubj.OnNext(args.Rssi);
                }
            }
            catch (Exception) {

            }
        }

        /// <summary>
        /// Clears the list and progress, loads the first step, then starts a fresh countdown.
        /// StopCurrentTimer runs first so that a restart never leaves two timers running.
        /// </summary>
        void StartChronoGame()
        {
            RemainingTime = "";
            ShowGame = true;

            Researches.Clear();
            _currentResearchVM = null;
            _currentResearchIndex = 0;
            _startFinalRange = null;
            FinalRangeProgress = 0;
            ResearchNext();

            _startTime = DateTime.Now;
            StopCurrentTimer();
            _timer = new Timer(50);

            // System.Timers.Timer raises Elapsed on a thread-pool thread every 50 ms, not on the
            // UI thread.
            _timer.Elapsed += (sender, e) => {
                if (_startFinalRange != null) {
                    // Example: 2,500 ms in the final band gives 2500 / 5000 = 0.5. Once the ratio
                    // passes 1, the step counts as found.
                    FinalRangeProgress = (DateTime.Now - _startFinalRange).Value.TotalMilliseconds / (double)FinalRangeValidationTime;
                    if (_finalRangeProgress > 1) {
                        _startFinalRange = null;
                        FinalRangeProgress = 0;
                        ResearchNext();
                    }
                }
                var span = DateTime.Now - _startTime;
                // Remaining seconds, truncated toward zero. With a limit of 125 and 3.4 s elapsed
                // this gives 121, which is shown as "2:01".
                var seconds = (int)(_data.Time - span.TotalSeconds);
                // Lose is called only once the remaining value drops below zero, that is, after
                // the full limit has passed.
                if (seconds < 0) {
                    Lose();
                }

                var minutes = seconds / 60;
                var remainingSeconds = seconds % 60;
                RemainingTime = string.Format("{0}:{1:D2}", minutes, remainingSeconds);
            };
            _timer.Start();
        }

        /// <summary>
        /// The bands run from weakest to strongest signal and cover -1000 up to 0 without gaps or
        /// overlaps, so FirstOrDefault finds at most one match. Only the last band, from -65
        /// upward, is final.
        /// </summary>
        void SetupRssiRanges()
        {
            _ranges.Add(new RssiRange {
                Min = -1000, Max = -85,
                Color = CVColor.ColorFromHex("#167EFF", CVColorFormat.Default)
            });

            _ranges.Add(new RssiRange {
                Min = -85, Max = -80,
                Color = CVColor.ColorFromHex("#FFE116", CVColorFormat.Default)
            });

            _ranges.Add(new RssiRange {
                Min = -80, Max = -72,
                Color = CVColor.ColorFromHex("#FFBA16", CVColorFormat.Default)
            });

            _ranges.Add(new RssiRange {
                Min = -72, Max = -68,
                Color = CVColor.ColorFromHex("#FF8916", CVColorFormat.Default)
            });

            _ranges.Add(new RssiRange {
                Min = -68, Max = -65,
                Color = CVColor.ColorFromHex("#FF6316", CVColorFormat.Default)
            });

            _ranges.Add(new RssiRange {
                Min = -65, Max = 0,
                Color = CVColor.ColorFromHex("#FF1616", CVColorFormat.Default),
                IsFinalRange = true
            });
        }

        /// <summary>
        /// Scanning for the previous beacon stops first, so its readings no longer arrive. Steps
        /// come from ChronoGame1 to ChronoGame5 in order. A missing step, a step with an empty
        /// name, or an index past 5 ends the game as won, so fewer than five steps are allowed.
        /// </summary>
        void ResearchNext()
        {
            _bleScanner.StopScanning();

            _currentResearchIndex ++;

            ChronoGameResearch research = null;

            switch (_currentResearchIndex) {
            case 1:
                research = _data.ChronoGame1;
                break;
            case 2:
                research = _data.ChronoGame2;
                break;
            case 3:
                research = _data.ChronoGame3;
                break;
            case 4:
                research = _data.ChronoGame4;
                break;
            case 5:
                research = _data.ChronoGame5;
                break;
            }

            if (research == null || String.IsNullOrEmpty(research.Name)) {
                Win();
                return;
            }

            // ComputeBLEValues is called on the step before its Ble fields are passed to
            // StartScanning.
            research.ComputeBLEValues();

            // Start ble scanning
            _bleScanner.StartScanning(research.BleUuid, research.BleMajor, research.BleMinor, research.BleTxPower, research.BleUuidStartIndex, research.BleMajorStartIndex, research.BleMinorStartIndex);

            // The new step starts dark grey with its flash button shown. Its icon appears only
            // when Bluetooth is on.
            var currentResearchVM = new ResearchViewModel(ScanQRCode, TextColor) {
                Name = research.Name,
                ShowFlashButton = true,
                Model = research,
                ShowIcon = _bleScanner.BluetoothIsEnabled(),
                BackgroundColor = CVColor.DarkGreyColor
            };
            // The previous step is marked as done: white, with no flash button and no icon.
            if (_currentResearchVM != null) {
                _currentResearchVM.BackgroundColor = CVColor.WhiteColor;
                _currentResearchVM.ShowFlashButton = false;
                _currentResearchVM.ShowIcon = false;
            }

            // The signal gauge appears only when Bluetooth is on and the step has a BLE value.
            ShowSignalStrength = _bleScanner.BluetoothIsEnabled() && !string.IsNullOrEmpty(research.BLE);

            _currentResearchVM = currentResearchVM;
            // Inserting at index 0 keeps the newest step at the top of the list.
            Researches.Insert(0, currentResearchVM);
            if (_bleScanner.BluetoothIsEnabled()) {
                // -500 falls into the weakest band. If the last band was different, this cancels
                // any final-range validation and sound and, after the one-second throttle, gives
                // the new step that band's color.
                _rssiSubj.OnNext(-500);
            }
        }

        /// <summary>
        /// Win is called from the timer thread or from a scan callback, so the dialog is raised
        /// through the UI dispatcher. _isWin is set first so that pending RSSI bands no longer
        /// change the display. The action is then answered and the view switches to the conclusion.
        /// </summary>
        void Win()
        {
            _isWin = true;
            _bleScanner.StopScanning();

            StopCurrentTimer();

            CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
                UserError.Throw(new UserError("", "win_chrono_game".Translate(), new [] {
                    new RecoveryCommand("ok".Translate()) {
                        IsCancel = true,
                        RecoveryResult = RecoveryOptionResult.CancelOperation
                    }
                }));
            });
            _action.Answer(true);
            ShowGame = false;
            ShowConclusion = true;
            ShowGoButton = false;
            PictureUrl = _action.ConclusionPictureUrl;
            Description = _action.Conclusion;
        }

        /// <summary>
        /// Lose neither sets _isWin nor answers the action. It hides the game and shows the Go
        /// button so the player can start again.
        /// </summary>
        void Lose()
        {
            _bleScanner.StopScanning();

            StopCurrentTimer();

            CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
                UserError.Throw(new UserError("", "lose_chrono_game".Translate(), new [] {
                    new RecoveryCommand("ok".Translate()) {
                        IsCancel = true,
                        RecoveryResult = RecoveryOptionResult.CancelOperation
                    }
                }));
            });
            ShowGame = false;
            ShowGoButton = true;
        }

        /// <summary>
        /// Does nothing when no timer exists. Otherwise it stops and disposes the timer and clears
        /// the field.
        /// </summary>
        void StopCurrentTimer()
        {
            if (_timer != null) {
                _timer.Stop();
                _timer.Dispose();
                _timer = null;
            }
        }

        void _bleScanner_BeaconScanned (BeaconScannedArgs args)
        {
            ScanBLE(args);
        }
	}
}
